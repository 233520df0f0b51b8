/*
 * Runs every delegate in onPress, in list order, each time OnPress is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnPressButton : MonoBehaviour
{

    public List<EventDelegate> onPress = new List<EventDelegate>();

    public void OnPress()
    {
        foreach (EventDelegate eventDelgate in onPress)
        {
            eventDelgate.Execute();
        }
    }

}
