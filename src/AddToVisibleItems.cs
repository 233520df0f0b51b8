/*
 * Adds this game object to the item pool manager's visible items on start and on each enable.
 */
using UnityEngine;

public class AddToVisibleItems : MonoBehaviour {

	void Start () {
		AddToVisibleItemList();
	}

	void OnEnable(){
		AddToVisibleItemList();
	}

	void AddToVisibleItemList(){
		Singleton<ItemPoolManager>.Instance.AddToVisibleItems(gameObject);
	}

}
