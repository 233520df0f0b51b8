using UnityEngine;

// Be aware this will not prevent a non singleton constructor
//   such as `T myT = new T();`
// To prevent that, add `protected T () {}` to your singleton class.
public class Singleton<T> : MonoBehaviour where T : Component {

	/// <summary>
	/// Instance is per scene and is not kept across loads.
	/// </summary>
	private static T _instance;
	
	public static T Instance {
		get {
			if(_instance == null) {
				// Returns null when no T exists; nothing is created here.
				_instance = FindObjectOfType(typeof(T)) as T;
			}
			
			return _instance;
		}set{
			_instance = value;
		}
	}

	void Awake(){
		// Overwrites any set value with whichever T the scene search finds first.
		_instance = FindObjectOfType(typeof(T)) as T;

	}
}
