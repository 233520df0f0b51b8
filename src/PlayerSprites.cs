/*
 * Eases the head and leg transforms toward the player's rotation each frame, turning the leg only
 * while it is active in the hierarchy. In LateUpdate, after every Update has run, it refreshes the
 * transform of each active sprite instance. An editor-exposed method moves the sprites to the
 * front one per frame, and LogTerrain gives every sprite the same terrain info.
 */
using UnityEngine;
using System.Collections;
using ExtensionMethods;

public class PlayerSprites : MonoBehaviour {

    public SpriteInstance[] sprites;

    public Transform headTrans;
    public Transform legTrans;

    public float headRotateSpeed = 4f;
    public float maxHeadRotationDiff = 40f;

    public float legRotateSpeed = 4f;

    public Transform playerTrans;

    private GameObject legObj;

    private Quaternion headRotation;
    private Quaternion legRotation;

    void Awake() {
        legObj = legTrans.gameObject;

        // Sprites are initialised in Awake so they are ready before the first LateUpdate calls
        // UpdateTransform.
        for(int i = 0; i < sprites.Length; i++) {
            sprites[i].Init();
        }
    }

    void OnDisable() {
    }

    // Update is called once per frame
    void Update() {
        if(Time.timeScale <= 0) {
            return;
        }

        // Slerp by deltaTime × speed makes a lagging follow; at speed 4 and 60 fps it closes about
        // 6.7% of the remaining angle each frame.
        headRotation = Quaternion.Slerp(headRotation, playerTrans.rotation, Time.deltaTime * headRotateSpeed);
        headTrans.rotation = headRotation;

        // The leg's smoothed rotation is not advanced while its object is inactive, so it resumes
        // from its last value when shown again.
        if(legObj.activeInHierarchy) {
            legRotation = Quaternion.Slerp(legRotation, playerTrans.rotation, Time.deltaTime * legRotateSpeed);
            legTrans.rotation = legRotation;
        }
    }

    // LateUpdate is called once per frame, after all Update calls
    void LateUpdate() {
        for(int i = 0; i < sprites.Length; i++) {
            if(sprites[i].thisObj.activeInHierarchy) {
                sprites[i].UpdateTransform();
            }
        }
    }

    [ExposeMethodInEditor]
    public void SetSpriteOrder() {
        StartCoroutine(SetSpriteOrderIE());
    }

    IEnumerator SetSpriteOrderIE() {
        for(int i = 0; i < sprites.Length; i++) {
            sprites[i].MoveToFront();
            // Yielding once per sprite spreads the MoveToFront calls across frames, one sprite per
            // frame, in array order.
            yield return null;
        }
    }

    public void LogTerrain(TerrainInfo terrainInfo) {
        for(int i = 0; i < sprites.Length; i++) {
            sprites[i].terrainBelow = terrainInfo;
        }
    }

}
