/*
 * Lists the persistent manager prefabs and the data they are filled with. Managers returns one
 * ManagerPrefab per manager, each made by Manager from a lambda or from a Build or Data method in
 * this class. StatePaths gives the game state manager its allowed moves, and ScoreData turns the
 * trick table below into score events and trick masks. FontSet and Languages share one language
 * list, so the font set and the localisation manager name the same languages.
 */
using System.Collections.Generic;
using UnityEngine;

// The persistent managers: GameManager spawns them once per process, in this order (their Awake and Start run in it,
// so the localisation table is loaded before the game state manager first reads it).
public static partial class GameScene
{
	static ManagerPrefab[] Managers()
	{
		// Low lists Android as its fallback platform and sets 30 fps, 50 trail particles and no
		// shadows; High sets only its description, so its other settings keep GraphicsSettings'
		// defaults.
		return Arr(
			Manager("TimeManager", g => Add<TimeManager>(g)),
			Manager("GraphicsManager", g => Add<GraphicsManager>(g, m => m.graphicsLevels = Arr(new GraphicsSettings { description = "Low", fallbackPlatforms = Arr(RuntimePlatform.Android), framerate = 30, playerTrailParticles = 50, enableShadows = false }, new GraphicsSettings { description = "High" }))),
			Manager("AtlasSwitcher", g => Add<AtlasSwitcher>(g, FontSet)),
			Manager("LocalisationManager", g => Add<LocalisationManager>(g, m => { m.detectOnStart = true; m.languages = Languages(); })),
			Manager("AudioManager", BuildAudio),
			Manager("StatsManager", g => Add<StatsManager>(g)),
			Manager("GoalManager", BuildGoals),
			Manager("ScoreManager", g => Add<ScoreManager>(g, ScoreData)),
			Manager("TutorialManager", g => Add<TutorialManager>(g, TutorialData)),
			Manager("SaveManager", g => Add<SaveManager>(g)),
			Manager("GameStateManager", g => Add<GameStateManager>(g, m => m.permittedStatePaths = StatePaths())),
			Manager("InputManager", g => Add<InputManager>(g)),
			Manager("CollectableManager", BuildCollectables),
			Manager("ShopManager", g => Add<ShopManager>(g, ShopData)),
			Manager("NoodleAdManager", g => Add<NoodleAdManager>(g)),
			Manager("SocialManager", g => Add<SocialManager>(g)),
			Manager("AchievementManager", g => Add<AchievementManager>(g, AchievementData)),
			Manager("LeaderboardManager", g => Add<LeaderboardManager>(g)),
			Manager("DebugManager", BuildDebug),
			Manager("GUI", BuildGui));
	}

	static ManagerPrefab Manager(string name, System.Action<GameObject> build)
	{
		return new ManagerPrefab { prefab = Prefab(name, build) };
	}

	// Index = (int)GameState; each list holds the states the code (or a screen's button) moves to from it.
	static GameStateManager.StatePath[] StatePaths()
	{
		// There are 17 slots, one per GameState value read as an int. Any slot not assigned below
		// stays null and gets an empty list through the ?? further down, so that state permits no
		// moves.
		var to = new GameState[17][];
		to[(int)GameState.None] = Arr(GameState.Intro, GameState.TitleScreen);
		to[(int)GameState.Intro] = Arr(GameState.TitleScreen);
		to[(int)GameState.TitleScreen] = Arr(GameState.Gameplay, GameState.Menu, GameState.Store, GameState.CharacterSelect, GameState.Capture, GameState.Debug);
		to[(int)GameState.Store] = Arr(GameState.TitleScreen);
		to[(int)GameState.CharacterSelect] = Arr(GameState.TitleScreen);
		to[(int)GameState.Gameplay] = Arr(GameState.Pause, GameState.PhotoMode, GameState.GameOver, GameState.Debug);
		to[(int)GameState.Pause] = Arr(GameState.Gameplay, GameState.PhotoMode, GameState.LevelUp, GameState.Debug);
		to[(int)GameState.GameOver] = Arr(GameState.Gameplay, GameState.LevelUp);
		to[(int)GameState.LevelUp] = Arr(GameState.EndOfRun);
		to[(int)GameState.EndOfRun] = Arr(GameState.StoreEnd, GameState.CharacterSelectEnd);
		to[(int)GameState.Menu] = Arr(GameState.TitleScreen, GameState.Debug);
		to[(int)GameState.StoreEnd] = Arr(GameState.EndOfRun);
		to[(int)GameState.CharacterSelectEnd] = Arr(GameState.EndOfRun);
		to[(int)GameState.PhotoMode] = Arr(GameState.Gameplay, GameState.Pause);
		to[(int)GameState.Capture] = Arr(GameState.Debug);
		var paths = new GameStateManager.StatePath[to.Length];
		// Each state's targets are copied into a new List, so an unassigned state still gets a
		// list object rather than null.
		for (int i = 0; i < paths.Length; i++) paths[i].permittedStates = new List<GameState>(to[i] ?? new GameState[0]);
		return paths;
	}

	static LocalisationManager.Language[] Languages()
	{
		return Arr(
			Language("English", "English", SystemLanguage.English, "en"),
			Language("French", "Français", SystemLanguage.French, "fr"),
			Language("German", "Deutsch", SystemLanguage.German, "de"),
			Language("Spanish", "Español", SystemLanguage.Spanish, "es"));
	}

	// One font set lists every language; choosing one loads its font in place of the reference font's, and the menu is
	// rebuilt in the new language (AtlasSwitcher.SetFontLanguage). The screen's height picks the HD path.
	static void FontSet(AtlasSwitcher a)
	{
		// The font set's languages come from Languages() through their localisation flags, so a
		// language added there joins this font set too.
		a.fonts = Arr(new AtlasSwitcher.Fonts { name = "Latin", languages = new List<string>(System.Array.ConvertAll(Languages(), l => l.localisationFlag)) });
		a.globalFontReference = Prefab("Font", f => Add<UIFont>(f)).GetComponent<UIFont>();
		Prefab("LatinAtlasHD", f => Add<UIFont>(f), string.Format(a.fontPath, "Latin", AtlasSwitcher.ResolutionMode.HD));
	}

	// The localisation flag is the language's column in Resources/Localization.csv.
	static LocalisationManager.Language Language(string name, string local, SystemLanguage system, string code)
	{
		// The flag is the English name, so French is looked up as "French" and not as its native
		// name "Français".
		return new LocalisationManager.Language { name = name, localisedName = local, systemLanguage = system, localisationFlag = name, languageCode = code };
	}

	// Trick and event ids the code and the obstacles trigger; a goal or mask names a trick by its index here.
	static readonly string[] trickIds = { "backflip", "doubleBackflip", "tripleBackflip", "quadrupleBackflip", "proxBackflip", "chasmJump",
		"rampKicker", "grind", "roofGrind", "grindKiss", "grindBoost", "iceSlide", "rockSmash", "rockBounce", "firepitSmash", "firepitBounce",
		"wingsuit", "wingsuitProx", "wingsuitLoop", "wingsuitArch" };
	/// <summary>
	/// This array runs parallel to trickIds: both hold 20 entries, and the score at index i belongs
	/// to the trick at index i, so the two arrays must be edited together.
	/// </summary>
	static readonly int[] trickScores = { 500, 1000, 1500, 2000, 750, 1000, 250, 100, 100, 250, 500, 250, 250, 250, 250, 250, 250, 10, 1000, 500 };

	static readonly string[] flips = { "backflip", "doubleBackflip", "tripleBackflip", "quadrupleBackflip", "proxBackflip" };

	// The mask of the named tricks.
	static int Trick(params string[] ids)
	{
		int mask = 0;
		// Each trick sets the bit at its index in trickIds. For example, Trick("grind",
		// "roofGrind") gives indices 7 and 8, so the mask is 128 | 256 = 384.
		foreach (var id in ids) mask |= 1 << System.Array.IndexOf(trickIds, id);
		return mask;
	}

	static void ScoreData(ScoreManager s)
	{
		var events = new List<ScoreEvent>();
		for (int i = 0; i < trickIds.Length; i++)
			events.Add(new ScoreEvent { name = trickIds[i], id = trickIds[i], type = ScoreEvent.Type.Trick, eventMessage = "score_" + trickIds[i], scoreValue = trickScores[i], scoreIncrementValue = trickScores[i] / 10 });
		foreach (var id in Arr("elderWake", "elderEscape", "newDay"))
			events.Add(new ScoreEvent { name = id, id = id, type = ScoreEvent.Type.Event, eventMessage = "score_" + id, scoreValue = id == "elderWake" ? 0 : 1000 });
		s.scoreEvents = events.ToArray();
		// The five flips are indices 0 to 4, so genericFlip is 31.
		s.genericFlip = Trick(flips);
		s.genericGrind = Trick("grind", "roofGrind");
		s.genericBounce = Trick("rockBounce", "firepitBounce");
		s.genericSmash = Trick("rockSmash", "firepitSmash");
		s.wingsuitTrick = Trick("wingsuit", "wingsuitProx", "wingsuitLoop", "wingsuitArch");
		s.trickChainSounds = Arr("TrickChain");
		s.trickSingleSound = "TrickSingle";
		s.trickLandSmallSound = "TrickLandSmall";
		s.trickLandLargeSound = "TrickLandLarge";
	}

	static void BuildAudio(GameObject g)
	{
		Add<AudioManager>(g, a => a.activeTrans = Go("Active", g.transform).transform);
		Make<AudioController>("AudioController", g.transform, c => c.AudioObjectPrefab = Prefab("AudioObject", p => Add<AudioObject>(p)));
	}

	// The three timed power-ups; each one's colour request index is its place here.
	static void BuildCollectables(GameObject g)
	{
		// Coin Magnet leaves colorRequestPriority at its default, while Invincibility and Llama
		// Stampede set it to 1 and 2, in line with their places in this array.
		Add<CollectableManager>(g, m => m.timedPowerUps = Arr<TimedPowerUp>(
			Make<CoinMagnetEffect>("Coin Magnet", g.transform, p => p.effectName = "CoinMagnet"),
			Make<InvincibilityEffect>("Invincibility", g.transform, p => { p.effectName = "Invincibility"; p.colorRequestPriority = 1; }),
			Make<LlamaStampedeEffect>("Llama Stampede", g.transform, p =>
			{
				p.effectName = "LlamaStampede";
				p.colorRequestPriority = 2;
				p.hornSounds = Arr("LlamaHorn");
				p.llamaItem.index = Llama;
				p.stampedeSound = Make<LoopingSound>("Stampede Sound", p.transform);
			})));
	}
}
