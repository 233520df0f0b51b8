using UnityEngine;

[System.Serializable]
public class CharacterStats {

	public string name; //The name of the character
	public Sex sex;
	public string profileSpriteName; //Selected Character profile pic
	public string badgeSpriteName; //The Badge that is shown on the achievements screen when selecting this character
	public int unlockLevelRelease;
	public int unlockLevelPress;
	public string gcAchievementName; //The GameCenter achievement name
	[Localize]public string description;
	public float spriteScale = 1;
	public float scarfThickness = 0.1f;
	public int[] bodyStateFrameIndices;
	public int[] headStateFrameIndices;
	public Vector2[] headPositions; //Head Offsets from the player body when the player is in the different body states
	public Vector2[] bodyScales; //Scales when the player is in the different body states
	public Vector2[] scarfPositions;
	public Vector2[] pickaxePositions;
	public float[] pickaxeRotations;

	[Header("Speed / Boost")]
	public MinMaxFloat speedLimit = new MinMaxFloat(20,60);
	public float accelerationSpeed = 0.8f;
	public float hillMomentumFactor = 1;
	public MinMaxFloat sonicBoomTime = new MinMaxFloat(0.8f,2);
	public MinMaxFloat boostTime = new MinMaxFloat(0,2);

	[Header("Jumping / Flipping")]
	public float gravityScale = 1;
	public float jumpStrength = 16;
	public Vector3 sittingJumpStrength = new Vector3(20,5,0);
	public float doubleJumpStrength = 16;
	public float backflipSpeed = 0.9f;
	public float unwindSpeed = 1;
	public int landingTargetSize = 50;
	public float defaultAirDrag = 0.5f;
	public float flippingAirDrag = 0.3f;
	public bool canDoubleJump;

	[Header("Sonic Boom")]
	public Vector3 sonicBoomPosition;
	public Vector3 sonicBoomSize;
	public Vector3 sonicBoomWingsuitPosition;
	public Vector3 sonicBoomWingsuitSize;
	public float boostOffset;

	[Header("Chasm Rescue")]
	public int chasmRescues;

	public int unlockLevel {
		get {
			// With no GoalManager present, the release unlock level is used.
			if (Singleton<GoalManager>.Instance != null && Singleton<GoalManager>.Instance.goalListType == GoalManager.GoalListType.Press) {
				return unlockLevelPress;
			} else {
				return unlockLevelRelease;
			}
		}
	}
}
