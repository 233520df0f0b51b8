/*
 * Drives the player's look. Setting currentCharacter saves the choice, loads that character's
 * colour and glow textures from Resources into the shared player and shadow materials, releases
 * the replaced textures, and enables only the matching Character object. It then reapplies body
 * state, scarf and pickaxe placement, gravity, particle offset and helmet. Each frame, LateUpdate
 * turns the player's movement state and vertical acceleration into body and head states. Those
 * setters pass the state to the active Character and place the scarf and pickaxe from per-frame
 * position tables. Start restores the saved character and falls back to Alto when the saved one is
 * still locked.
 */
using UnityEngine;

public class CharacterManager : Singleton<CharacterManager>
{
    public enum BodyState
    {
        Boarding,
        Crouch1,
        Crouch2,
        Crouch3,
        Crouch4,
        Jumping,
        Flipping,
        Grinding,
        Falling,
        Sitting,
        Wingsuit
    }
    public enum HeadState
    {
        Normal,
        Blink,
        Happy,
        Scared,
        Wingsuit
    }

    public Character.Type _currentCharacter;
    public HeadState _currentHeadState;
    public BodyState _currentBodyState;
    /// <summary>
    /// Indexed by the integer value of Character.Type, so the array order must follow the enum.
    /// </summary>
    public Character[] characters;
    [Header("Components")]
    public Transform scarfTrans;
    public Transform pickaxeTrans;
    public Player player;
    public Material playerMaterial;
    public Material shadowMaterial;
    public ScarfCustomLine scarfScript;
    public Transform particleTrans;
    public Rigidbody2D playerRigidbody;
    public GameObject pickaxeObj;
    public Character.Type currentCharacter
    {
        get {
            return _currentCharacter;
        }
        set {
            // Assigned first, because currentCharacterStats and currentCharacterScript below read
            // this field.
            _currentCharacter = value;
            if (StatsManager.Instance != null) {
                StatsManager.Instance.statsProfile.savedCharacter = (int)value;
            }

            // set material texture
            Texture prevTex = playerMaterial.mainTexture;
            Texture prevGlow = playerMaterial.GetTexture("_GlowTex");
            Texture prevShadow = shadowMaterial.mainTexture;
            
            Texture2D colorTex, glowTex;
            
            // Chooses the resolution folder. With texturePath, {0} is the character name and {1}
            // is HD or UD; a name Alto in HD mode gives AssetPackages/HD/Player/AltoColourHD.
            if (GraphicsManager.Instance != null && GraphicsManager.Instance.currentResolutionMode == GraphicsManager.ResolutionMode.HD) {
                colorTex = Resources.Load(string.Format(texturePath, currentCharacterStats.name, "HD")) as Texture2D;
                glowTex = Resources.Load(string.Format(glowPath, currentCharacterStats.name, "HD")) as Texture2D;
            } else {
                colorTex = Resources.Load(string.Format(texturePath, currentCharacterStats.name, "UD")) as Texture2D;
                glowTex = Resources.Load(string.Format(glowPath, currentCharacterStats.name, "UD")) as Texture2D;
            }

            playerMaterial.mainTexture = colorTex;
            // A texture is released only when the material now holds a different one, so
            // re-selecting the same character keeps its texture loaded.
            if (playerMaterial.mainTexture != prevTex) {
                Resources.UnloadAsset(prevTex);
            }
            playerMaterial.SetTexture("_GlowTex", glowTex);
            if (playerMaterial.GetTexture("_GlowTex") != prevGlow) {
                Resources.UnloadAsset(prevGlow);
            }
            shadowMaterial.mainTexture = colorTex;
            if (shadowMaterial.mainTexture != prevShadow) {
                Resources.UnloadAsset(prevShadow);
            }

            // Enables only the selected character and its board decoration and disables every
            // other one.
            for (int i = 0; i < characters.Length; i++) {
                characters[i].gameObject.SetActive(i == (int)value);
                if (characters[i].boardDecoration != null) {
                    characters[i].boardDecoration.SetActive(i == (int)value);
                }
            }
            currentCharacterScript.Init();
            currentCharacterScript.EnableWingsuit(currentBodyState == BodyState.Wingsuit);
            currentCharacterScript.ChangeBodyState((int)currentBodyState);
            PositionScarf();
            scarfScript.SetThickness(currentCharacterStats.scarfThickness);
            playerRigidbody.gravityScale = currentCharacterStats.gravityScale;
            PositionPickaxe();
            
            var particlePos = particleTrans.localPosition;
            // Sets the particle origin just below the sprite. A spriteScale of 1 puts it at -1.1.
            particlePos.y = -(currentCharacterStats.spriteScale + 0.1f);
            particleTrans.localPosition = particlePos;

            currentCharacterScript.helmetObject.SetActive(Player.Instance.helmetAvailable);
        }
    }
    public HeadState currentHeadState
    {
        get {
            return _currentHeadState;
        }
        set {
            _currentHeadState = value;
            currentCharacterScript.ChangeHeadState((int)value);
        }
    }
    public BodyState currentBodyState
    {
        get {
            return _currentBodyState;
        }
        set {
            _currentBodyState = value;
            // The wingsuit is switched here only outside play mode, for example from the editor
            // buttons below. During play, only the character setter switches it here.
            if (!Application.isPlaying)
            {
                currentCharacterScript.EnableWingsuit(value == BodyState.Wingsuit);
            }
            currentCharacterScript.ChangeBodyState((int)value);
            PositionScarf();
            PositionPickaxe();
        }
    }
    public Character currentCharacterScript
    {
        get {
            // The character lookup relies on the enum-to-array ordering described on characters.
            return characters[(int)currentCharacter];
        }
    }
    public CharacterStats currentCharacterStats
    {
        get {
            return characters[(int)currentCharacter].characterStats;
        }
    }

    #region Initialization
    void Start()
    {
        pickaxeObj = pickaxeTrans.gameObject;
        currentCharacter = (Character.Type)StatsManager.Instance.statsProfile.savedCharacter;
        // default to Alto if save file contains a locked character
        if (GoalManager.Instance.currentLevel + 1 < currentCharacterStats.unlockLevel) {
            currentCharacter = Character.Type.Alto;
            // save character selection
            StatsManager.Instance.statsProfile.savedCharacter = 0;
        }
    }
    #endregion

    #region State Update
    void LateUpdate()
    {
        // Skipped in edit mode and while time is frozen, so pause screens keep the last pose.
        if (!Application.isPlaying || Time.timeScale <= 0)
            return;
        
        if (player.currentPlayerState == Player.PlayerState.boarding) {
            int normalStateChange = 4;
            // Picks the first threshold i/12 (from -4/12 up to 0) that -accelY falls below. accelY
            // 0.4 gives i = -4, so Crouch1; accelY 0.3 gives i = -3, so Crouch2; accelY 0.05 gives
            // i = 0, so Boarding. Zero or negative acceleration matches no threshold and keeps
            // Boarding.
            for (int i = -4; i <= 0; i++) {
                if (-player.currentAccelY < i/12.0f) {
                    normalStateChange = i + 4;
                    break;
                }
            }
            if (normalStateChange == 0) {
                currentBodyState = BodyState.Crouch1;
            } else if (normalStateChange == 1) {
                currentBodyState = BodyState.Crouch2;
            } else if (normalStateChange == 2) {
                currentBodyState = BodyState.Crouch3;
            } else if (normalStateChange == 3) {
                currentBodyState = BodyState.Crouch4;
            } else if (normalStateChange == 4) {
                currentBodyState = BodyState.Boarding;
            }
            
            // The state reached by the strongest acceleration blinks. Otherwise, negative
            // acceleration looks happy.
            if (normalStateChange == 0) {
                currentHeadState = HeadState.Blink;
            } else if (player.currentAccelY < 0) {
                currentHeadState = HeadState.Happy;
            } else {
                currentHeadState = HeadState.Normal;
            }
        } else if (player.currentPlayerState == Player.PlayerState.sitting) {
            currentBodyState = BodyState.Sitting;
            currentHeadState = HeadState.Normal;
        } else if (player.currentPlayerState == Player.PlayerState.grinding) {
            currentBodyState = BodyState.Grinding;
            if (player.currentAccelY < 0) {
                currentHeadState = HeadState.Happy;
            } else {
                currentHeadState = HeadState.Normal;
            }
        } else if (player.currentPlayerState == Player.PlayerState.jumping) {
            currentBodyState = BodyState.Jumping;
            if (player.currentAccelY < 0) {
                currentHeadState = HeadState.Happy;
            } else {
                currentHeadState = HeadState.Normal;
            }
        } else if (player.currentPlayerState == Player.PlayerState.flipping) {
            currentBodyState = BodyState.Flipping;
            currentHeadState = HeadState.Blink;
        } else if (player.currentPlayerState == Player.PlayerState.falling) {
            currentBodyState = BodyState.Falling;
            currentHeadState = HeadState.Scared;
        } else if (player.currentPlayerState == Player.PlayerState.wingsuit) {
            currentBodyState = BodyState.Wingsuit;
            currentHeadState = HeadState.Wingsuit;
        }
    }
    #endregion

    #region Body position/setting
    /// <summary>
    /// Body state maps to a frame index through bodyStateFrameIndices, and that index selects the
    /// scarf offset. Only x and y come from the table; z is pinned to 0.2.
    /// </summary>
    public void PositionScarf()
    {
        int state = currentCharacterStats.bodyStateFrameIndices[(int)currentBodyState];
        Vector3 scarfPos = (Vector3)currentCharacterStats.scarfPositions[state];
        Vector3 localPos = scarfTrans.localPosition;
        localPos.x = scarfPos.x;
        localPos.y = scarfPos.y;
        localPos.z = 0.2f;
        scarfTrans.localPosition = localPos;
    }

    public void PositionPickaxe()
    {
        int state = currentCharacterStats.bodyStateFrameIndices[(int)currentBodyState];
        // Does nothing while the pickaxe is hidden or when its table has no entry for the frame.
        // Unlike the scarf, its table may be shorter.
        if (!pickaxeObj.activeInHierarchy
         || state >= currentCharacterStats.pickaxePositions.Length) {
            return;
        }

        Vector3 pickaxePosition = (Vector3)currentCharacterStats.pickaxePositions[state];
        Vector3 localPos = pickaxeTrans.localPosition;
        localPos.x = pickaxePosition.x;
        localPos.y = pickaxePosition.y;
        localPos.z = -0.2f;
        pickaxeTrans.localPosition = localPos;
    }
    #endregion

    #region Unity Inspector Exposed Values
    /// <summary>
    /// Runs the setters again with values edited in the inspector, so their side effects (textures,
    /// layout) are applied.
    /// </summary>
    [ExposeMethodInEditor]
    public void SetStates()
    {
        currentCharacter = _currentCharacter;
        currentHeadState = _currentHeadState;
        currentBodyState = _currentBodyState;
    }
    [Button(typeof(CharacterManager), "ResetStates")]
    public bool resetStates;
    public void ResetStates()
    {
        currentCharacter = Character.Type.Alto;
        currentHeadState = HeadState.Normal;
        currentBodyState = BodyState.Sitting;
    }
    #endregion

    /// <summary>
    /// Format strings: {0} takes the character name and {1} takes HD or UD.
    /// </summary>
    public string texturePath = "AssetPackages/{1}/Player/{0}Colour{1}";
    public string glowPath = "AssetPackages/{1}/Player/{0}Glow{1}";
}
