/*
 * Logs a click and forwards it to NoodleNewsClient.ShowMoreGames.
 */
using UnityEngine;

public class NoodleMoreGamesButton : MonoBehaviour {

    private void OnClick() {
        Debug.Log("[NoodleMoreGamesButton] OnClick");
        NoodleNewsClient.ShowMoreGames();
    }
}
