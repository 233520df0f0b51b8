using UnityEngine;
using System.Collections;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Static so the managers spawn only once across scene loads. Any later GameManager destroys
    /// itself.
    /// </summary>
    public ManagerPrefab[] managerPrefabs;
    static bool managersSpawned = false;

    // Use this for initialization
    public void Awake()
    {
        // Spawn Manager prefabs
        if (!managersSpawned)
        {
            SpawnManagers();
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // Tidy up poorly behaved plugin objects
        StartCoroutine("TidyPluginObjects");

        // Show double coins promo popup
        StartCoroutine(WaitAndShowDoubleCoinsPopupPromo());
    }

    IEnumerator WaitAndShowDoubleCoinsPopupPromo()
    {
        // Waits in scaled time, so a paused time scale delays the popup.
        yield return new WaitForSeconds(1.78f); // As the faucibus logo appears, no biggy if it doesn't hit this exactly but good to align well
        NoodleDoubleCoinsPromo.ShowDoubleCoinsPromoPopup();
    }

    void SpawnManagers()
    {
      for (int i = 0; i < managerPrefabs.Length; i++)
      {
        managerPrefabs[i].Spawn();
      }
      managersSpawned = true;
    }

    IEnumerator TidyPluginObjects()
    {
        // Waits one frame so that plugin objects created during startup exist before they are
        // looked up.
        yield return null;

        if (GameObject.Find("~LeanTween") != null)
        {
            // Parenting the plugin objects under this persistent object keeps them grouped with it
            // across scene loads.
            GameObject.Find("~LeanTween").transform.parent = transform;
        }

        if (GameObject.Find("prime[31]") != null)
        {
            GameObject.Find("prime[31]").transform.parent = transform;
        }
    }
}
