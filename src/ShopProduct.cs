/*
 * Describes one shop item, either bought in game or through in-app purchase. The purchase data
 * comes from InAppPurchaseManager by id, and the owned amount lives in a StatProfileNew field
 * whose name is given by statVariableName.
 */
using UnityEngine;

[System.Serializable]
public class ShopProduct {

	public enum Type {Consumable, NonConsumable, LevelUp};
	public enum StoreType {InGame, InAppPurchase};

	public string id;
	[Localize]
	public string name;
	[Localize]
	public string nameArticle;
	[Localize]
	public string singular;
	[Localize]
	public string plural;
	[Localize]
	public string description;
	public string iconSpriteName;
	public Type type;
	public bool requiresProduct;
	public int requiredProductInt;
	[Mask]
	public Platform excludeFromPlatforms;

	public StoreType storeType;

	// in game only
	public int quantityToAdd;
	public int price;
	public int[] priceLevels;
	public string statVariableName;
	public GameObject prefab;

	[HideInInspector]
	public GameObject activeModule;
	[HideInInspector]
	public Transform itemPreviewTrans;

	public bool equippable;
	public bool equipped;

	public bool IapIsAvailable {
		get {
			return InAppPurchaseManager.Instance.IsAvailable(id);
		}
	}

	public string IapPriceString {
		get {
			return InAppPurchaseManager.Instance.GetPrice(id);
		}
	}

	/// <summary>
	/// Reads and writes the field through reflection on the current stats profile. GetField returns
	/// null for an unknown name, so check hasVariable first.
	/// </summary>
	public int value {
		get {
			return (int)typeof (StatProfileNew).GetField(statVariableName).GetValue(StatsManager.Instance.statsProfile);
		}
		set {
			typeof (StatProfileNew).GetField(statVariableName).SetValue(StatsManager.Instance.statsProfile, value);
		}
	}

	public int max {
		get {
			// The maximum is stored in a sibling field named with a "_Max" suffix, so
			// statVariableName "x" uses field "x_Max".
			return (int)typeof (StatProfileNew).GetField(statVariableName + "_Max").GetValue(StatsManager.Instance.statsProfile);
		}
		set {
			typeof(StatProfileNew).GetField(statVariableName + "_Max").SetValue(StatsManager.Instance.statsProfile, value);
		}
	}

	public bool hasVariable {
		get {
			// Checks only the base field, not the "_Max" field.
			return typeof (StatProfileNew).GetField(statVariableName) != null;
		}
	}
}
