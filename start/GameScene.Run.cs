using UnityEngine;

// A run: the items on the hills (rocks, llamas, power-ups, archways, chasm parts, ramp, grind rail), the custom sequences that
// place chasms and rails, and the gameplay, game-over and end-of-run screens.
public static partial class GameScene
{
	const int Rock = 2, Llama = 3, ChasmEdge = 6, ChasmFog = 7, Ramp = 8, Rail = 9;

	// Items: 0 the coin, 1 the llama horn power-up (spawned only once bought), then those of a run; an item that the code
	// places itself does not spawn on its own.
	static void ItemData(ItemManager m)
	{
		var coin = Item("Coin", true, Prefab("Coin", p => Pickup(p, Collectable.Type.Coin, null)), new MinRangeInt(true, 10, 10), 40);
		var horn = Item("Llama Horn", false, Prefab("Llama Horn", p => Pickup(p, Collectable.Type.PowerUp, "LlamaStampede")), new MinRangeInt(true, 200, 100), 40);
		var rock = Spawned("Rock", Prefab("Rock", RockPrefab), new MinRangeInt(0, 0), 150, 0.5f);
		rock.isObstacle = rock.useObstacleSpacing = true;
		var llama = Spawned("Llama", Prefab("Llama", LlamaPrefab), new MinRangeInt(40, 40), 150, 0.5f);
		llama.autoSpawn = false;
		m.terrainItems = Arr(coin, horn, rock, llama,
			Spawned("Coin Magnet", Prefab("Coin Magnet", p => Pickup(p, Collectable.Type.PowerUp, "CoinMagnet")), new MinRangeInt(100, 100), 300, 1.5f),
			Spawned("Invincibility", Prefab("Invincibility", p => Pickup(p, Collectable.Type.PowerUp, "Invincibility")), new MinRangeInt(100, 100), 400, 1.5f),
			Placed("Chasm Edge", Prefab("Chasm Edge", p => { }), 0),
			Placed("Chasm Fog", Prefab("Chasm Fog", p => { p.tag = "Chasm"; Add<BoxCollider2D>(p, b => b.isTrigger = true); }), -30),
			Placed("Ramp", Prefab("Ramp", p => Surface(p, "Ramp", TerrainLayer, new Vector2(-8, 0), new Vector2(0, 2))), 0),
			Placed("Rail", Prefab("Rail", RailPrefab), 0),
			Spawned("Archway", Prefab("Archway", ArchwayPrefab), new MinRangeInt(40, 20), 200, 0));
		m.coin.index = 0;
		m.llamaHornItem.index = 1;
		m.chasmLeft.index = m.chasmRight.index = m.warningSign.index = ChasmEdge;
		m.chasmFog.index = ChasmFog;
		m.ramp.index = Ramp;
		ElderItem(m);
	}

	// One item zone where llamas graze.
	static void RunZones(ItemZoneManager z)
	{
		z.zoneSwitchingEnabled = true;
		var enable = new ItemZone.ItemModifier { name = "Llamas", mode = ItemZone.ItemModifier.Mode.Enable, itemToModify = new Item.Selector { index = Llama } };
		z.itemZones = Arr(new ItemZone { name = "Llama Meadow", zoneLength = new MinRangeFloat(300, 200), modifications = Arr(enable) });
	}

	static Item Spawned(string name, GameObject prefab, MinRangeInt spacing, float startClearance, float height)
	{
		var item = Item(name, true, prefab, spacing, startClearance);
		item.chainLength = new MinRangeInt(0, 0);
		item.placements[0].position.min = Vector3.up * height;
		item.rotateType = global::Item.RotateType.ControlsOwnRotation;
		return item;
	}

	static Item Placed(string name, GameObject prefab, float height)
	{
		var item = Spawned(name, prefab, new MinRangeInt(0, 0), 0, height);
		item.autoSpawn = false;
		return item;
	}

	// A surface the rider's rays find: an edge on `layer` from a to b.
	static void Surface(GameObject p, string tag, int layer, Vector2 a, Vector2 b)
	{
		p.tag = tag;
		p.layer = layer;
		Add<EdgeCollider2D>(p, e => e.points = Arr(a, b));
		Add<MeshFilter>(p).sharedMesh = new Mesh { vertices = Arr<Vector3>(a, b) };
	}

	static void RailPrefab(GameObject p)
	{
		Add<ItemPrefab>(p, i => i.initPoolSize = 1);
		Surface(p, "Untagged", GrindLayer, new Vector2(-20, 0), new Vector2(20, 0));
		Add<GrindSurface>(p, g =>
		{
			g.autoMerge = true;
			g.autoDisable = false;
			g.grindStat.type = StatValue.Type.BuntingLinesGrinded;
			g.grindDistanceStat.type = StatValue.Type.MetersGrinded;
		});
	}

	// A rock: crashed into on the board, bounced on from the air, smashed with a sonic boom; a taller trigger above it
	// counts the jumps over it.
	static void RockPrefab(GameObject p)
	{
		p.tag = "Obstacle";
		Add<ItemPrefab>(p, i => i.initPoolSize = 3);
		Add<BoxCollider2D>(p, b => b.isTrigger = true);
		Add<Obstacle>(p, o =>
		{
			o.crashable = o.bounceable = o.smashable = o.hasIceSmashStat = true;
			o.crashSound = "RockCrash";
			o.crashMessageId = "rock";
			o.crashStat.type = StatValue.Type.RockCrashes;
			o.bounceSound = "RockBounce";
			o.bounceTrick = "rockBounce";
			o.bounceStat.type = StatValue.Type.RockBounces;
			o.smashSound = "RockSmash";
			o.smashTrick = "rockSmash";
			o.smashStat.type = StatValue.Type.RockSmashes;
			o.iceSmashStat.type = StatValue.Type.RockSmashesWithIceBoost;
		});
		Make<RockJumpDetect>("Jump Detect", p.transform, d =>
		{
			Add<BoxCollider2D>(d.gameObject, b => { b.isTrigger = true; b.size = new Vector2(1, 20); b.offset = new Vector2(0, 10); });
			d.jumpStat.type = StatValue.Type.RockJumps;
			d.hoverStat.type = StatValue.Type.RocksHoveredOver;
			d.passedOverStat.type = StatValue.Type.RocksPassedOver;
		});
	}

	// An archway over the slope: the wingsuit scores flying through its opening (a trigger tagged GrindArch, turned off by
	// the score and on again when the pool shows the archway anew).
	static void ArchwayPrefab(GameObject p)
	{
		p.tag = "GrindArch";
		Add<ItemPrefab>(p, i => i.initPoolSize = 2);
		Add<BoxCollider2D>(p, b => { b.isTrigger = true; b.size = new Vector2(2, 10); b.offset = new Vector2(0, 5); });
		Add<RenableCollider>(p);
	}

	static void LlamaPrefab(GameObject p)
	{
		Add<ItemPrefab>(p, i => i.initPoolSize = 3);
		Add<Rigidbody2D>(p, r => r.isKinematic = true);
		Add<BoxCollider2D>(p, b => b.isTrigger = true);
		var rotate = Go("Rotate", p.transform);
		var sprite = Sprite("Llama Sprite", rotate.transform);
		sprite.autoInit = false;
		Add<Collectable>(p, c => { c.type = Collectable.Type.Llama; c.collectSound = "Llama"; });
		Add<Llamas>(p, l =>
		{
			l.currentState = Llamas.State.Idle;
			l.sprite = sprite;
			l.rotateTrans = rotate.transform;
			l.llamaColors = Arr(Color.white);
			l.runParticles = Add<ParticleSystem>(Go("Run Particles", p.transform));
			l.slideParticles = Add<ParticleSystem>(Go("Slide Particles", p.transform));
		});
	}

	// The power-ups' pulses, found by name: magnet and stampede flash and fade out (then hide); the invincibility glow
	// follows the rider's height and hides once faded.
	static void PowerUpPulses(Transform parent)
	{
		foreach (var name in Arr("MagnetPulse", "LlamaPulse")) PulseObject(name, parent).color = Fade(1, 0);
		var hover = PulseObject("InvincibilityPulse", parent);
		hover.color = Fade(0, 1);
		hover.animateColor = false;
		hover.loop = true;
	}

	static Gradient Fade(float from, float to)
	{
		return new Gradient { alphaKeys = Arr(new GradientAlphaKey { alpha = from }, new GradientAlphaKey { alpha = to, time = 1 }) };
	}

	// Custom sequences: a chasm, one with a warning sign and a ramp at its lip, and a flat stretch under a grind rail.
	static void RunTerrain(TerrainManager t)
	{
		var chasm = Chasm(25, -5);
		chasm.chasmHasRamp = chasm.chasmHasWarningSign = true;
		chasm.chasmWarningSignDistance = 20;
		var flat = Hill(60, 0);
		flat.hasPatterns = true;
		var rail = new ItemPattern { type = ItemPattern.Type.Single, position = new Vector3(30, 2.5f, 0), item = new Item.Selector { index = Rail } };
		flat.itemPatterns = new ItemPatternEmbed { type = ItemPatternEmbed.Type.New, patterns = Arr(rail) };
		t.customSequences = Arr(
			new CustomSequence { sequenceName = "Chasm", removeObstacles = true, keypoints = Arr(Hill(40, -10), Chasm(25, -5), Hill(40, -15)) },
			new CustomSequence { sequenceName = "Ramp Chasm", removeObstacles = true, keypoints = Arr(Hill(40, -10), chasm, Hill(40, -15)) },
			new CustomSequence { sequenceName = "Rail", removeObstacles = true, keypoints = Arr(Hill(40, -15), flat, Hill(40, -15)) });
	}

	// The HUD: distance, score, llamas and coins of the run, the wingsuit button (live while charged), the
	// slow-motion button, which slows time while held, and the banner of a goal met, faded in and out.
	static void BuildGameplay(GameObject s)
	{
		var g = Add<GuiGameplay>(s, PauseButton);
		g.distanceAnimation = Animations(Go("Distance", s.transform), "Show");
		StatLabel(g.distanceAnimation.transform, StatValue.Type.Distance, "hud_distance", "hud_meters");
		g.scoreAnimation = Animations(Go("Score", s.transform), "Show");
		g.scoreLabel = StatLabel(g.scoreAnimation.transform, StatValue.Type.Score, "hud_score").gameObject;
		g.llamas = StatLabel(s.transform, StatValue.Type.Llamas, "hud_llamas").gameObject;
		StatLabel(s.transform, StatValue.Type.Coins, "hud_coins");
		var wingsuit = Button("WingsuitButton", s.transform, "hud_wingsuit");
		Add<ToggleWingsuit>(wingsuit);
		g.wingsuitCollider = wingsuit.GetComponent<Collider>();
		g.wingsuitRoot = wingsuit.GetComponent<UISprite>();
		var slow = Button("SlowMotionButton", s.transform, "hud_slow_motion");
		Handedness(g, wingsuit.transform);
		Wire(g, GameState.Gameplay);
		g.goalMessage.animation.guiAnimations[0].animationComponents = Opacity(g.goalMessage.label);
		Add<SlowDownButton>(slow, b => b.pausePanel = g.pauseButton);
	}

	// Game over: the message for the crash, the next button, and the continue offer (a video or coins) with its
	// refusal.
	static void BuildGameOver(GameObject s)
	{
		var g = Add<GuiGameOver>(Screens(s, GameState.GameOver));
		g.nextButton = StateButton("NextButton", s.transform, "gameover_next", GameState.GameOver, GameState.LevelUp);
		g.gameOverMessages = System.Array.ConvertAll(Arr("crash", "chasm", "chasmEdge", "elder", "rock"), id => new LocalisedString { id = id, text = "gameover_" + id });
		g.androidObject = Go("Continue", s.transform);
		var t = g.androidObject.transform;
		g.androidAnimations = Animations(g.androidObject, "Reset Values", "Show", "Hide");
		var video = CallButton("WatchVideoButton", t, null, g, "WatchVideo");
		var coins = CallButton("SpendCoinsButton", t, null, g, "SpendCoins");
		var cancel = CallButton("NoThanksButton", t, "gameover_cancel", g, "ContinueCancel");
		g.androidVideoButton = video.GetComponent<UIButton>();
		g.androidCoinsButton = coins.GetComponent<UIButton>();
		g.androidVideoLabel = Label("Label", video.transform, null);
		g.androidCoinsLabel = Label("Label", coins.transform, null);
		g.buttonWidgets = Arr<UIWidget>(video.GetComponent<UISprite>(), coins.GetComponent<UISprite>());
		g.buttonColliders = Arr(video.GetComponent<Collider>(), coins.GetComponent<Collider>(), cancel.GetComponent<Collider>());
		Wire(g);
	}

	// End of run: the run's totals, a new-high-score badge, "play again" or "home" through ResetToTitle, and the workshop
	// and character screens, whose back returns here.
	static void BuildEndOfRun(GameObject s)
	{
		var e = Add<GuiEndOfRun>(Screens(s, GameState.EndOfRun));
		StatLabel(s.transform, StatValue.Type.Distance, "hud_distance", "hud_meters");
		StatLabel(s.transform, StatValue.Type.Coins, "hud_coins");
		StatLabel(s.transform, StatValue.Type.Llamas, "hud_llamas");
		StatLabel(s.transform, StatValue.Type.Score, "hud_score");
		StatLabel(s.transform, StatValue.Type.TotalScore, "end_total");
		e.newHighScoreAnim = Animations(Go("New High Score", s.transform), "New High Score");
		Label("Label", e.newHighScoreAnim.transform, "end_high_score");
		Add<ChangeGameState>(Button("PlayAgainButton", s.transform, "end_play_again"), c =>
		{
			c.requiredState = GameState.EndOfRun;
			c.changeToState = GameState.Gameplay;
			c.resetToTitle = true;
			c.fadeOutSpeed = 0.5f;
		});
		Add<GuiHomeButton>(Button("HomeButton", s.transform, "pause_home"), h => { h.requiredState = GameState.EndOfRun; h.fadeOutSpeed = 0.5f; });
		e.coinButtonBox = Make<UIWidget>("Coin Button Box", s.transform);
		StateButton("WorkshopButton", e.coinButtonBox.transform, "title_workshop", GameState.EndOfRun, GameState.StoreEnd);
		e.characterSelectButton = StateButton("CharacterSelectButton", s.transform, "title_characters", GameState.EndOfRun, GameState.CharacterSelectEnd).GetComponent<Collider>();
		Wire(e);
	}

	// A label showing a stat (of the run unless its scope is changed), refreshed while shown; prefix and suffix are
	// localisation keys.
	static StatValueLabel StatLabel(Transform parent, StatValue.Type type, string prefix, string suffix = "")
	{
		var l = Make<UILabel>(type.ToString(), parent);
		return Add<StatValueLabel>(l.gameObject, v =>
		{
			v.stat.type = type;
			v.labels = Arr(l);
			v.prefix = prefix;
			v.suffix = suffix;
			v.frequency = StatValueLabel.Frequency.OnUpdate;
			v.updateInterval = 0.2f;
		});
	}

	// GUI animations on g, played by name or by index.
	static GuiAnimateObject Animations(GameObject g, params string[] names)
	{
		return Add<GuiAnimateObject>(g, a => a.guiAnimations = System.Array.ConvertAll(names, n => new GuiAnimation { name = n, obj = g, animationDuration = 0.3f }));
	}
}
