/*
 * Declares a ReplayManager singleton with no fields or methods of its own.
 */
using UnityEngine;

public class ReplayManager : Singleton<ReplayManager> 
{
}
