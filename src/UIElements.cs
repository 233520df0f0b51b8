/*
 * Shows one ShopProduct as a shop row and forwards purchase clicks. UpdateProductInfo first hides
 * the row when a required product is not owned or an in-app purchase is unavailable. Otherwise it
 * resets every status element and sets labels, button colours and texts from the store type,
 * product type, owned value and coin balance. For LevelUp products it draws level segments through
 * CreateProgressBars. Purchase repeats the owned and maxed checks, asks ShopManager whether the
 * product is affordable, then starts ShopManager's confirmation coroutine.
 */
using PathologicalGames;
using System;
using System.Timers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GuiShopModule : MonoBehaviour
{
    /// <summary>
    /// Not serialized, so it has to be assigned at runtime. UpdateProductInfo and Purchase do
    /// nothing useful while it is null.
    /// </summary>
    [NonSerialized]
    public ShopProduct product;
    public GameObject thisObj;
    public Transform thisTrans;

    public UILabel title;
    public UILabel description;
    /// <summary>
    /// Every label in price and in action receives the same text on each refresh.
    /// </summary>
    public UILabel[] price;
    public UILabel[] action;
    public UILabel ownLabel;

    public UIButton button;
    public GameObject disabledButton;

    public Transform spriteParent;
    public UIWidget spriteWidget;

    public UIElement equipButton;

    public GameObject labelAvailable;
    public GameObject labelLowFunds;
    public GameObject labelComplete;

    /// <summary>
    /// These are made visible on each refresh. They are hidden only for an available in-app
    /// purchase, whose price is the store's price string rather than a coin amount.
    /// </summary>
    public GameObject[] coinSprites;

    public GameObject spriteObj;
    public Transform spriteTrans;

    public GameObject levelSegmentPrefab;
    public Transform levelSegmentParent;
    public GameObject[] levelSegments;
    public Color barActive;
    public Color barInactive;

    /// <summary>
    /// These go to button.defaultColor. Hover turns black in the active state but keeps
    /// inactiveColor otherwise, so a disabled-looking button shows no hover change.
    /// </summary>
    public Color activeColor = new Color(0f, 0f, 0f, 0.6f);
    public Color inactiveColor = new Color(0f, 0f, 0f, 0.25f);

    // Progress Bar
    public int barWidth = 210;
    public int barHeight = 10;
    int spacing = 3;

    public int descriptionPosition = 5;
    /// <summary>
    /// UpdateProductInfo uses the WithBars y positions for LevelUp rows and the plain ones for all
    /// other types.
    /// </summary>
    public int descriptionPositionWithBars = -10;

    public int titlePosition = 50;
    public int titlePositionWithBars = 55;

    /// <summary>
    /// Colours segments with an index below currentLevel as barActive and the rest as barInactive:
    /// with 3 and 5, segments 0 to 2 are active and 3 and 4 are inactive.
    /// </summary>
    [ExposeMethodInEditor]
    public void CreateProgressBars(int currentLevel = 3,int totalLevels = 5)
    {
        //activate the parentobject
        levelSegmentParent.gameObject.SetActive(true);

        //set per bar width
        var segmentWidth = barWidth / totalLevels;

        // A length change destroys the old segments and gives a fresh array.
        if(levelSegments.Length != totalLevels)
        {
            for (int i = 0; i < levelSegments.Length; i++)
            {
                if (levelSegments[i] != null)
                {
                    // Destroy only works in play mode and is deferred to the end of the frame, so
                    // edit mode needs DestroyImmediate.
                    if (Application.isPlaying) Destroy(levelSegments[i]); else DestroyImmediate(levelSegments[i]);
                }
            }
            // A new array holds only nulls, so the loop below instantiates every segment. When the
            // length is unchanged, the existing objects are reused and only restyled.
            levelSegments = new GameObject[totalLevels];
        }

        // Each segment starts segmentWidth further right. Its sprite is narrowed by spacing on
        // both sides, so 52 - 6 = 46 wide with a 6 unit gap.
        for (int i = 0; i < levelSegments.Length; i++)
        {
            //We don't want to create more when we change the totalLevels.
            if(levelSegments[i] == null)
            {
                levelSegments[i] = GameObject.Instantiate(levelSegmentPrefab);
            }

            levelSegments[i].name = "Segment " + i;
            // Assigning parent keeps the world transform, so local scale and rotation are reset
            // after reparenting to match the parent's space.
            levelSegments[i].transform.parent = levelSegmentParent;
            levelSegments[i].transform.localScale = Vector3.one;
            levelSegments[i].transform.localRotation = Quaternion.identity;
            levelSegments[i].transform.localPosition = (Vector3.right * (segmentWidth * i));

            var sprite = levelSegments[i].GetComponent<UISprite>();
            sprite.width = segmentWidth - (spacing * 2);
            sprite.height = barHeight;

            if (i < currentLevel)
            {
                sprite.color = barActive;
            }
            else
            {
                sprite.color = barInactive;
            }
        }
    }

    [ExposeMethodInEditor]
    public void UpdateProductInfo()
    {
        if (product == null)
        {
            Debug.Log("No product found");
            return;
        }

        // requiredProductInt indexes ShopManager.products. The row stays hidden until that
        // product's value is above zero.
        if (product.requiresProduct && Singleton<ShopManager>.Instance.products[product.requiredProductInt].value <= 0)
        {
            thisObj.SetActive(false);
            return;
        }

        if (product.storeType == ShopProduct.StoreType.InAppPurchase && !product.IapIsAvailable)
        {
            thisObj.SetActive(false);
            return;
        }

        // Reactivated here because an earlier refresh may have hidden the row.
        thisObj.SetActive(true);

        // The title falls back to the raw name when no localisation key exists, while the
        // description always goes through Localization.Get.
        title.text = Localization.Exists(product.name) ? Localization.Get(product.name) : product.name;
        description.text = Localization.Get(product.description);

        // All status elements start hidden, and each branch below turns on the ones that apply.
        // The level bars therefore show only for LevelUp rows.
        labelAvailable.SetActive(false);
        labelLowFunds.SetActive(false);
        labelComplete.SetActive(false);

        ownLabel.gameObject.SetActive(false);
        disabledButton.SetActive(false);
        levelSegmentParent.gameObject.SetActive(false);

        for (int i = 0; i < coinSprites.Length; i++)
        {
            coinSprites[i].SetActive(true);
        }

        if (product.storeType == ShopProduct.StoreType.InAppPurchase)
        { 
            // For in-app purchases and non-consumables, a value of 1 counts as owned: the button
            // is disabled and labelled as purchased.
            if (product.value == 1)
            {
                labelComplete.SetActive(true);
                button.isEnabled = false;
                disabledButton.SetActive(true);

                button.defaultColor = inactiveColor;
                button.hover = inactiveColor;

                for (int i = 0; i < action.Length; i++)
                {
                    action[i].text = Localization.Get(Singleton<ShopManager>.Instance.purchased);
                }
            }
            else
            {
                labelAvailable.SetActive(true);

                for (int i = 0; i < coinSprites.Length; i++)
                {
                    coinSprites[i].SetActive(false);
                }

                button.isEnabled = true;
                button.defaultColor = activeColor;
                button.hover = Color.black;

                for (int i = 0; i < price.Length; i++)
                {
                    price[i].text = product.IapPriceString;
                }

                for (int i = 0; i < action.Length; i++)
                {
                    action[i].text = Localization.Get(Singleton<ShopManager>.Instance.purchase_button);
                }
            }
        }
        else if (product.type == ShopProduct.Type.Consumable)
        {
            // When the price exceeds the coin balance, the button stays enabled but uses the
            // inactive colours. A click then reaches Purchase, where CanAffordPurchase decides.
            if (product.price > Singleton<StatsManager>.Instance.statsProfile.coins)
            {
                labelLowFunds.SetActive(true);

                button.isEnabled = true;
                button.defaultColor = inactiveColor;
                button.hover = inactiveColor;

                for (int i = 0; i < price.Length; i++)
                {
                    // The n0 format uses the current culture's group separator and no decimals, so
                    // 1200 shows as 1,200 in an English culture.
                    price[i].text = string.Format("     {0}", product.price.ToString("n0", LocalisationManager.currentCulture));
                }
            }
            else
            {
                labelAvailable.SetActive(true);

                button.isEnabled = true;
                button.defaultColor = activeColor;
                button.hover = Color.black;

                for (int i = 0; i < price.Length; i++)
                {
                    price[i].text = string.Format("     {0}", product.price.ToString("n0", LocalisationManager.currentCulture));
                }

                for (int i = 0; i < action.Length; i++)
                {
                    action[i].text = Localization.Get(Singleton<ShopManager>.Instance.purchase_button);
                }
            }

            // Consumable products are stackable, so the owned count shows as a multiplier, for
            // example ×1,200.
            ownLabel.gameObject.SetActive(true);
            ownLabel.text = string.Format("×{0}", product.value.ToString("n0", LocalisationManager.currentCulture));
        }
        else if (product.type == ShopProduct.Type.NonConsumable)
        {
            // Purchase refuses the same owned state, so the disabled button and the click guard
            // agree.
            if (product.value == 1)
            {
                labelComplete.SetActive(true);
                button.isEnabled = false;
                disabledButton.SetActive(true);

                button.defaultColor = inactiveColor;
                button.hover = inactiveColor;

                for (int i = 0; i < action.Length; i++)
                {
                    action[i].text = Localization.Get(Singleton<ShopManager>.Instance.purchased);
                }
            }
            else
            {
                if (product.price > Singleton<StatsManager>.Instance.statsProfile.coins)
                {
                    labelLowFunds.SetActive(true);

                    button.isEnabled = true;
                    button.defaultColor = inactiveColor;
                    button.hover = inactiveColor;

                    for (int i = 0; i < price.Length; i++)
                    {
                        price[i].text = string.Format("     {0}", product.price.ToString("n0", LocalisationManager.currentCulture));
                    }
                }
                else
                {
                    labelAvailable.SetActive(true);

                    button.isEnabled = true;
                    button.defaultColor = activeColor;
                    button.hover = Color.black;

                    for (int i = 0; i < price.Length; i++)
                    {
                        price[i].text = string.Format("     {0}", product.price.ToString("n0", LocalisationManager.currentCulture));
                    }

                    for (int i = 0; i < action.Length; i++)
                    {
                        action[i].text = Localization.Get(Singleton<ShopManager>.Instance.purchase_button);
                    }
                }
            }
        }
        else if (product.type == ShopProduct.Type.LevelUp)
        {
            // The owned value is the count of filled segments and max is the total: value 2 with
            // max 5 fills two of five.
            int max = product.max;
            int currentValue = product.value;
            CreateProgressBars(product.value, product.max);

            // Purchase uses the same value >= max test, so a complete upgrade cannot be bought.
            if (currentValue >= max)
            {
                labelComplete.SetActive(true);
                button.isEnabled = false;
                disabledButton.SetActive(true);

                button.defaultColor = inactiveColor;
                button.hover = inactiveColor;

                for (int i = 0; i < action.Length; i++)
                {
                    action[i].text = Localization.Get(Singleton<ShopManager>.Instance.upgrade_complete);
                }
            }
            else
            {
                // The next level's price is read at the current value, so priceLevels needs at
                // least max entries. Value 2 reads priceLevels[2], which is written into
                // product.price for the labels below and for the product that Purchase passes on.
                product.price = product.priceLevels[currentValue];

                if (product.price > Singleton<StatsManager>.Instance.statsProfile.coins)
                {
                    labelLowFunds.SetActive(true);

                    button.isEnabled = true;
                    button.defaultColor = inactiveColor;
                    button.hover = inactiveColor;

                    for (int i = 0; i < price.Length; i++)
                    {
                        price[i].text = string.Format("     {0}", product.price.ToString("n0", LocalisationManager.currentCulture));
                    }
                }
                else
                {
                    labelAvailable.SetActive(true);

                    button.isEnabled = true;
                    button.defaultColor = activeColor;
                    button.hover = Color.black;

                    for (int i = 0; i < price.Length; i++)
                    {
                        price[i].text = string.Format("     {0}", product.price.ToString("n0", LocalisationManager.currentCulture));
                    }

                    for (int i = 0; i < action.Length; i++)
                    {
                        action[i].text = Localization.Get(Singleton<ShopManager>.Instance.upgrade_button);
                    }
                }
            }
        }

        // Only the y coordinate changes, leaving x and z as laid out.
        var newPos = description.transform.localPosition;
        newPos.y = (product.type == ShopProduct.Type.LevelUp ? descriptionPositionWithBars : descriptionPosition);
        description.transform.localPosition = newPos;

        var newPosTitle = title.transform.localPosition;
        newPosTitle.y = (product.type == ShopProduct.Type.LevelUp ? titlePositionWithBars : titlePosition);
        title.transform.localPosition = newPosTitle;
    }

    /// <summary>
    /// Each early return matches a state that UpdateProductInfo shows as owned, complete or
    /// missing. The coroutine is started on ShopManager, so it belongs to that object and keeps
    /// running if this row is later deactivated.
    /// </summary>
    public void Purchase()
    {
        if (product == null)
        {
            return;
        }

        if (product.type == ShopProduct.Type.NonConsumable && product.value == 1)
        {
            return;
        }

        if(product.type == ShopProduct.Type.LevelUp && product.value >= product.max)
        {
            return;
        }

        if (!Singleton<ShopManager>.Instance.CanAffordPurchase(product))
        {
            return;
        }

        Singleton<ShopManager>.Instance.StartCoroutine(Singleton<ShopManager>.Instance.WaitForConfirmation(product));
    }
}

/// <summary>
/// Serializable, so Unity stores id and text inline in whatever component holds one.
/// </summary>
[System.Serializable]
public class LocalisedString
{
    public string id;

    [Localize]
    public string text;
}
