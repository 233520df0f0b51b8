/*
 * Drives a character's sprites from its CharacterStats. Init sizes the body and head,
 * ChangeHeadState and ChangeBodyState turn a state index into a sprite frame through the stats'
 * frame index arrays, and PositionHead moves the head to the stored offset for the
 * CharacterManager's current body state. EnableWingsuit swaps the boarding and wingsuit objects,
 * and body frames only change while the boarding object is active.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Character : MonoBehaviour {

	public CharacterStats characterStats;
	[Header("Movement Type Objects")]
	public GameObject boardingObject;
	public GameObject wingsuitObject;
	[Header("Sprites")]
	public SpriteInstance boardingSprite; //Body of the player
	public SpriteInstance headSprite; //Helmet/Head
	public Transform headTrans;
	public PlayerSprites sprites;
	public GameObject boardDecoration; //The tribal decoration on boards
	[Header("Wingsuit")]
	public ParticleSystem wingsuitParticles;
	public LoopingSound wingsuitSound;
	public Transform wingsuitInflate;
	public ScarfCustomLine[] wingsuitScarfs;
	[Header("Helmet")]
	public GameObject helmetObject;
	public ThrowObject helmetThrow;
	public SpriteTween helmetAnimation;
	[Header("Editing")]
	public bool adjustSprites;

	public enum Type { Alto, Maya, Paz, Izel, Felipe, Tupa };

	public void Init() {
		// The size is the body scale times 2 times spriteScale, so a scale of (0.5,0.5) with
		// spriteScale 1 gives (1,1); Init always uses the entry at index 4.
		boardingSprite.SetSize(characterStats.bodyScales[4] * 2 * characterStats.spriteScale, "xy");
		headSprite.SetSize(Vector2.one * 0.6666f * characterStats.spriteScale, "xy");
		sprites.SetSpriteOrder();
	}

	public void ChangeHeadState(int index) {
		headSprite.SetFrame(characterStats.headStateFrameIndices[index], Vector2.zero);
	}

	public void ChangeBodyState(int index) {
		int state = characterStats.bodyStateFrameIndices[index];
		if (boardingObject.activeInHierarchy) {
			boardingSprite.SetFrame(state, Vector2.zero);
			boardingSprite.SetSize(characterStats.bodyScales[state] * 2 * characterStats.spriteScale, "xy");
		}
		PositionHead(state);
	}

	public void EnableWingsuit(bool enable) {
		boardingObject.SetActive(!enable);
		wingsuitObject.SetActive(enable);
	}

	public void PositionHead(int index) {
		int body = characterStats.bodyStateFrameIndices[(int)Singleton<CharacterManager>.Instance.currentBodyState];
		Vector2 headPos = characterStats.headPositions[body];
		// Only x and y are replaced, so the head keeps its z.
		Vector3 localPos = headTrans.localPosition;
		localPos.x = headPos.x;
		localPos.y = headPos.y;
		headTrans.localPosition = localPos;
		headSprite.UpdateTransform();
	}
}
