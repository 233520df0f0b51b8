/*
 * Each frame, once the tutorial manager reports the tutorial complete, switches on every listed
 * GameObject and enables every listed component; nothing here switches them back off.
 */
using UnityEngine;

public class ActivateOnTutorialComplete : MonoBehaviour
{
    public GameObject[] objects;
    public MonoBehaviour[] components;

    void Update()
    {
        if (Singleton<TutorialManager>.Instance.tutorialComplete)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i].SetActive(true);
            }

            for (int i = 0; i < components.Length; i++)
            {
                components[i].enabled = true;
            }
        }
    }
}
