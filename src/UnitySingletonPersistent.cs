using UnityEngine;

// Be aware this will not prevent a non singleton constructor
//   such as `T myT = new T();`
// To prevent that, add `protected T () {}` to your singleton class.
// As a note, this is made as MonoBehaviour because we need Coroutines.
public class UnitySingletonPersistent<T> : MonoBehaviour where T : Component {

	private static T _instance;
	
	/// <summary>
	/// Looks for an existing T in the scene first; if none exists, creates a hidden object that is
	/// not saved and survives scene loads.
	/// </summary>
	public static T Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null) {
					_instance = new GameObject("New Singleton Instance") { hideFlags = HideFlags.HideAndDontSave }.AddComponent(typeof(T)) as T;
				}
			}
		
			return _instance;
		}
	}

	public virtual void Awake() {
		// A second copy destroys its whole GameObject so only the first instance remains.
		if(_instance != null && _instance != this){
			Debug.Log("Destroying singleton "+name);
			Destroy(gameObject);
		}else{
			_instance = this as T;
			// Keeps only the first instance alive across scene loads.
			DontDestroyOnLoad(this);
		}
	}
}
