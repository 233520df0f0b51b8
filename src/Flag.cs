using UnityEngine;

/// <summary>
/// A flag on a bunting line; the player rips it once per enable.
/// </summary>
public class Flag : MonoBehaviour {

	public StatValue ripStat;
	private bool ripped;

	void OnEnable() {
		ripped = false;
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (!ripped && col.CompareTag("Player") && GameStateManager.currentGameState == GameState.Gameplay) {
			ripped = true;
			ripStat.Add(1);
		}
	}
}
