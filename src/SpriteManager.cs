/*
 * A singleton exposing an array of SpriteController sheets, with no behavior of its own.
 */
using UnityEngine;

public class SpriteManager : Singleton<SpriteManager>
{
	public SpriteController[] sheets;
}
