/*
 * Builds the world in code: BuildWorld creates each manager as a new root object through Make,
 * whose callback fills its fields, and hands some of them to data methods such as ItemData,
 * ElderData and TerrainData. The camera is built before the player and only then given the player
 * and its transform. The layer constants tie together the player's ray masks, the terrain
 * manager's masks and the collisions the physics ignores. The small helpers at the end (Item,
 * Pickup, Hill, Chasm, Sprite, PulseObject, Thrown, Curve) are also used by the run, tutorial and
 * shop parts of this class.
 */
using System;
using UnityEngine;

// The scene objects, rebuilt on every load: camera, lighting, the player and its characters, terrain, items, elders
// and the start scene. Each Awake finds what it reads already awake.
public static partial class GameScene
{
	/// <summary>
	/// Masks are built as 1 &lt;&lt; layer, so TerrainLayer 11 gives 2048 and GrindLayer 12 gives
	/// 4096; PlayerLayer and PropLayer only feed IgnoreLayerCollision and Thrown.
	/// </summary>
	const int TerrainLayer = 11, GrindLayer = 12, PlayerLayer = 8, PropLayer = 9;

	static void BuildWorld()
	{
		Make<SpriteManager>("SpriteManager", null, m => m.sheets = Arr(Make<SpriteController>("Sprite Sheet", m.transform)));
		Make<ShadowManager>("ShadowManager", null);
		var cam = BuildCamera();
		BuildLighting();
		// The camera exists before the player, so the player fields of CameraScript are filled in
		// here, after BuildPlayer returns.
		var player = BuildPlayer();
		cam.player = player;
		cam.playerTrans = player.transform;
		Make<DifficultyManager>("DifficultyManager", null, d => { d.obstacleSpacingStart = new MinRangeInt(40, 20); d.obstacleSpacingEnd = new MinRangeInt(15, 10); d.distanceRange = 5000; });
		Make<MeshGenerator>("MeshGenerator", null, m =>
		{
			m.terrainObjectCount = 5;
			m.physicsMaterial = new PhysicsMaterial2D();
			// Stripes and shared terrain use one Material instance, so changing one changes both.
			m.materialStripes = m.materialShared = new Material((Shader)null);
		});
		// The zone spacing is set before RunZones, which then turns on zone switching and adds the
		// llama meadow zone.
		Make<ItemZoneManager>("ItemZoneManager", null, z => { z.distanceBetweenZones = new MinRangeFloat(500, 500); RunZones(z); });
		Make<ItemManager>("ItemManager", null, ItemData);
		Make<ItemPoolManager>("ItemPoolManager", null);
		Make<ElderManager>("ElderManager", null, ElderData);
		Make<GrindManager>("GrindManager", null);
		Make<WaypointManager>("WaypointManager", null, w => w.waypointPrefab = Prefab("Waypoint", p => Make<UILabel>("Label", p.transform)));
		Make<TerrainManager>("TerrainManager", null, TerrainData);
		Make<BirdPerchManager>("BirdPerchManager", null, m => m.perchSize = new Vector3(4, 4, 4));
		// The start scene returns its bird's Birds component, which BuildDevices receives.
		BuildDevices(BuildStartScene());
	}

	static CameraScript BuildCamera()
	{
		// The camera sits 60 units in front of the play plane; the tracking sphere shares its x
		// and y at z 0, and the audio listener sits between them at z -7.
		var g = Go("Main Camera", null, new Vector3(25, 6, -60));
		g.tag = "MainCamera";
		Add<Camera>(g);
		var blur = Add<Blur>(g, b => b.blurRequests = new Blur.BlurRequest[8]);
		var cam = Add<CameraScript>(g, c =>
		{
			c.blur = blur;
			c.trackingScale = 1;
			c.trackingEase = c.pauseEase = LeanTweenType.easeInOutQuad;
			c.trackingTrans = Go("Tracking Sphere", null, new Vector3(25, 6, 0)).transform;
			c.audioListener = Go("Audio Listener", null, new Vector3(25, 6, -7)).transform;
			// The offset camera and, below, photo mode and the screenshot movie are created
			// switched off.
			c.offsetCam = Disabled(Add<Camera>(Go("Offset Camera")));
		});
		Disabled(Add<PhotoModeCamera>(g, p => p.zoomSound = Add<AudioSource>(g)));
		Disabled(Add<ScreenshotMovie>(g));
		return cam;
	}

	// A mesh object whose vertex colours the lighting sets.
	static VertexColorGlobal Tint(string name, Transform parent, int vertices = 4, bool global = true)
	{
		var g = Go(name, parent);
		// The mesh has only as many vertices as the colour array has entries, so both lengths come
		// from `vertices`; the default is 4 and the sky plane uses 6.
		Add<MeshFilter>(g).sharedMesh = new Mesh { vertices = new Vector3[vertices] };
		return Add<VertexColorGlobal>(g, v => { v.vertexColors = new Color[vertices]; v.setAllToGlobal = global; });
	}

	static void BuildLighting()
	{
		var g = Go("LightingManager");
		Add<LightingManager>(g, l =>
		{
			l.currentTime = 300;
			l.clockSpeed = 100;
			l.updateInterval = 1;
			l.sunriseTime = l.dayStartTime = 240;
			l.sunsetTime = l.dayEndTime = 120;
			l.sunSetRiseDuration = l.dayTransitionDuration = 20;
			l.sunHeight = 300;
			l.moonHeight = -300;
			l.weatherInterval = new MinRangeFloat(60, 60);
			l.weatherIntensity = new MinRangeFloat(0.5f, 0.5f);
			l.lightningActiveDuration = new MinRangeFloat(0.2f, 0.2f);
			l.lightningWaitDuration = new MinRangeFloat(5, 10);
			// Three weather systems, of which only Storm has lightning.
			l.weatherSystems = Arr(Weather("Clear", false), Weather("Snow", false), Weather("Storm", true));
			WeatherGrids(l);
			var c = l.components;
			c.thisTrans = g.transform;
			c.skyRotate = Go("Sky Rotate", g.transform).transform;
			c.globalLight = Add<Light>(Go("Global Light", c.skyRotate));
			c.globalLightTrans = c.globalLight.transform;
			c.sunShapeScript = Tint("Sun Shape", c.globalLightTrans);
			c.sunFlareScript = Tint("Sun Flare", c.globalLightTrans);
			// The sun glow and the sky plane pass global false, so setAllToGlobal stays off for
			// them.
			c.sunGlowScript = Tint("Sun Glow", c.globalLightTrans, 4, false);
			c.moonTrans = Go("Moon", c.skyRotate).transform;
			c.moonShapeScript = Tint("Moon Shape", c.moonTrans);
			c.moonFlareScript = Tint("Moon Flare", c.moonTrans);
			c.starsTop = Go("Stars Top", c.skyRotate);
			c.skyPlaneScript = Tint("Sky Plane", g.transform, 6, false);
			c.cloudScripts.Add(Tint("Clouds", g.transform));
			c.starMaterial = new Material((Shader)null);
			c.flareMaterial = new Material((Shader)null);
			c.backgroundFollow = Disabled(Make<Follow>("Background", g.transform, f => { f.followCamera = true; f.followZ = false; }));
		});
	}

	// A weather system cycling a night and a day scheme; building lights burn at night.
	static WeatherSystem Weather(string name, bool storm)
	{
		return new WeatherSystem
		{
			name = name,
			buildingLightStartTime = 130,
			buildingLightEndTime = 230,
			hasLightningStorm = storm,
			lightningStormMinStrength = 0.5f,
			lightSchemes = Arr(
				new LightScheme { startTime = 130, endTime = 230, skyColor1 = new Color(0.1f, 0.1f, 0.2f), skyColor2 = new Color(0.2f, 0.2f, 0.3f), skyColor3 = new Color(0.15f, 0.15f, 0.25f), ambientColour = Color.gray, sunLightColor = Color.gray },
				new LightScheme { startTime = 250, endTime = 110, skyColor1 = new Color(0.6f, 0.8f, 1f), skyColor2 = new Color(1f, 0.9f, 0.8f), skyColor3 = new Color(0.8f, 0.9f, 1f), ambientColour = Color.white, sunLightColor = Color.white })
		};
	}

	static Player BuildPlayer()
	{
		var material = new Material((Shader)null);
		// The player starts at x 6, y -4.5, half a unit above the title ledge at y -5.
		var g = Go("Player", null, new Vector3(6, -4.5f, 0));
		g.tag = "Player";
		Make<PlayerColor>("PlayerColor", null, c =>
		{
			c.playerMaterial = material;
			c.glowFlare = Tint("Glow Flare", g.transform);
			c.globalScale = 1;
			// Seven colour request slots, created empty.
			c.colorRequests = new PlayerColor.ColorRequest[7];
		});
		var body = Add<Rigidbody2D>(g, r => r.isKinematic = true);
		// The hierarchy is Player, then SmoothBuffer, then Rotate; SmoothMotion moves the buffer
		// after the true transform, and everything visible or colliding hangs under Rotate.
		var smooth = Go("SmoothBuffer", g.transform);
		var rotate = Go("Rotate", smooth.transform);
		rotate.tag = "Player";
		// The rider's box collides with neither the props thrown off him (a thrown board is no ground) nor the grind rails:
		// the game lands him on a rail by its own rays, and lets him drop through one he reaches at a bad angle.
		rotate.layer = PlayerLayer;
		Physics2D.IgnoreLayerCollision(PlayerLayer, PropLayer);
		Physics2D.IgnoreLayerCollision(PlayerLayer, GrindLayer);
		// The box is the boarding sprite's plane (MovementSnowboard's thisSize): its bottom is the rider's feet.
		Add<BoxCollider2D>(rotate);
		var player = Add<Player>(g, p =>
		{
			p.thisTrans = g.transform;
			p.rotateTrans = rotate.transform;
			p.smoothBufferTransform = smooth.transform;
			// The rider's rays look for terrain and grind rails on separate masks, matching the
			// layers Surface gives ramps and rails.
			p.terrainLayerMask = 1 << TerrainLayer;
			p.grindLayerMask = 1 << GrindLayer;
			p.teleportEaseCurve = Curve(0, 1);
		});
		Add<SmoothMotion>(smooth, s => s.trueTransform = g.transform);
		player.snowboard = Add<MovementSnowboard>(g, m => m.spriteObject = rotate);
		// The wingsuit component starts disabled, leaving the snowboard as the active movement.
		player.wingsuit = Disabled(Add<MovementWingsuit>(g, m =>
		{
			m.spriteObject = rotate;
			m.torsoTrans = rotate.transform;
			// A check each metre flown counts the metre, and near the ground scores it as a close pass.
			m.proximityCheckInterval = 1;
			m.distanceStat.type = StatValue.Type.MetersFlown;
			m.proximityDistanceStat.type = StatValue.Type.MetersFlownProximity;
			m.loopStat.type = StatValue.Type.WingsuitLoops;
			m.archwayStat.type = StatValue.Type.WingsuitArchways;
		}));
		player.pulse = PulseObject("Pulse", g.transform);
		PowerUpPulses(g.transform);
		var sonic = Sprite("Sonic Boom", rotate.transform);
		// The sonic boom sprite has zero alpha, so it starts invisible.
		sonic.colorTint = new Color(1, 1, 1, 0);
		player.sonicBoomSprite = sonic;
		player.sonicBoomTrans = sonic.transform;
		player.snowboardObject = Thrown(Go("Snowboard", rotate.transform));
		// A thin board, thrown from under the rider's feet when the wingsuit opens.
		player.snowboardObject.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 0.2f);
		var pickaxe = Sprite("Pickaxe", rotate.transform);
		player.pickaxeObject = pickaxe.gameObject;
		// The pickaxe sprite is at once the held object, the thrown prop and the target of the
		// fade tween.
		player.pickaxeThrow = Thrown(pickaxe.gameObject);
		player.pickaxeAnimation = Add<SpriteTween>(pickaxe.gameObject, Curves);
		var scarf = Make<ScarfCustomLine>("Scarf", rotate.transform, Scarf);
		var doubler = Make<ScarfCustomLine>("Coin Doubler Scarf", rotate.transform, Scarf);
		// Both scarves get the same setup from Scarf; only the second is marked as the coin
		// doubler scarf, and only the first goes to CharacterManager.
		Add<PlayerScarfs>(g, s => { s.scarfs = Arr(scarf, doubler); s.coinDoublerScarf = doubler.gameObject; });
		var particles = Go("Particles", rotate.transform);
		Add<PlayerParticles>(g, p =>
		{
			p.snowTrailTrans = Go("Snow Trail", particles.transform).transform;
			p.crashParticles = Add<ParticleSystem>(Go("Crash", particles.transform));
		});
		BuildCharacters(player, rotate.transform, material, body, scarf, pickaxe.transform, particles.transform);
		return player;
	}

	static SpriteInstance Sprite(string name, Transform parent)
	{
		// One-unit planes on a 4 by 4 frame grid that initialise themselves; PulseObject turns
		// that off for its pulses.
		return Make<SpriteInstance>(name, parent, s => { s.planeSize = Vector2.one; s.frameGrid = new Vector2(4, 4); s.autoInit = true; });
	}

	static Pulse PulseObject(string name, Transform parent)
	{
		var s = Sprite(name, parent);
		s.autoInit = false;
		// Pulses animate size and colour; PowerUpPulses then stops the colour animation for the
		// invincibility glow.
		return Add<Pulse>(s.gameObject, p => { p.sprite = s; p.animateSize = p.animateColor = true; });
	}

	// A prop that is thrown off the rider (board, pickaxe, helmet): it rests on its holder with a kinematic body.
	static ThrowObject Thrown(GameObject g)
	{
		// On PropLayer the prop never collides with the rider, through the IgnoreLayerCollision
		// call in BuildPlayer.
		g.layer = PropLayer;
		Add<Rigidbody2D>(g, r => r.isKinematic = true);
		Add<BoxCollider2D>(g);
		return Add<ThrowObject>(g, t => t.animationScale = Curve(1, 1));
	}

	/// <summary>
	/// A straight line over time 0 to 1, from `from` to `to`; Curve(1, 1) keeps a value constant.
	/// </summary>
	static AnimationCurve Curve(float from, float to) { return new AnimationCurve(new Keyframe(0, from), new Keyframe(1, to)); }

	static void Curves(SpriteTween t)
	{
		// Over half a second the pickaxe or helmet fades from alpha 1 to 0 while its scale and
		// position stay the same.
		t.time = 0.5f;
		t.alpha = Curve(1, 0);
		t.scale = Curve(1, 1);
		t.position = Curve(0, 0);
	}

	static void Scarf(ScarfCustomLine s)
	{
		// The scarf's name is its object's name, so the two scarves are "Scarf" and "Coin Doubler
		// Scarf".
		s.scarfName = s.name;
		s.scarfLength = 4;
		s.scarfJointResolution = 4;
		s.startThickness = s.endThickness = 0.1f;
		s.uvScale = Vector2.one;
	}

	/// <summary>
	/// BuildCharacterSelect casts each index to Character.Type, so this order must follow that
	/// enum.
	/// </summary>
	static readonly string[] characterNames = { "Alto", "Maya", "Paz", "Izel", "Felipe", "Tupa" };

	// The six characters in Character.Type order, each with one sprite frame per body state.
	static void BuildCharacters(Player player, Transform parent, Material material, Rigidbody2D body, ScarfCustomLine scarf, Transform pickaxe, Transform particles)
	{
		var characters = new Character[characterNames.Length];
		for (int i = 0; i < characters.Length; i++)
		{
			// The unlock level rises with the index and stops at 4: Alto 1, Maya 2, Paz 3, and
			// Izel, Felipe and Tupa all 4.
			int unlock = Math.Min(i + 1, 4);
			var g = Go(characterNames[i], parent);
			var boarding = Go("Boarding", g.transform);
			var wingsuit = Go("Wingsuit", g.transform);
			// Each character starts in its boarding look, with the wingsuit child inactive.
			wingsuit.SetActive(false);
			var bodySprite = Sprite("Body", boarding.transform);
			var head = Sprite("Head", boarding.transform);
			var helmet = Sprite("Helmet", head.transform);
			var legs = Go("Legs", boarding.transform);
			characters[i] = Add<Character>(g, c =>
			{
				c.characterStats = Stats(characterNames[i], unlock);
				c.boardingObject = boarding;
				c.wingsuitObject = wingsuit;
				c.boardingSprite = bodySprite;
				c.headSprite = head;
				c.headTrans = head.transform;
				c.wingsuitParticles = Add<ParticleSystem>(Go("Wingsuit Particles", wingsuit.transform));
				c.wingsuitSound = Make<LoopingSound>("Wingsuit Sound", wingsuit.transform);
				c.wingsuitInflate = Go("Inflate", wingsuit.transform).transform;
				c.helmetObject = helmet.gameObject;
				c.helmetThrow = Thrown(helmet.gameObject);
				c.helmetAnimation = Add<SpriteTween>(helmet.gameObject, Curves);
			});
			characters[i].sprites = Add<PlayerSprites>(g, s =>
			{
				// Only body and head are listed as sprites; the helmet sprite sits under the head
				// and has its own tween.
				s.sprites = Arr(bodySprite, head);
				s.headTrans = head.transform;
				s.legTrans = legs.transform;
				s.playerTrans = parent;
			});
		}
		Make<CharacterManager>("CharacterManager", null, m =>
		{
			m.characters = characters;
			m.player = player;
			m.playerMaterial = material;
			m.shadowMaterial = new Material((Shader)null);
			m.scarfTrans = scarf.transform;
			m.scarfScript = scarf;
			m.pickaxeTrans = pickaxe;
			m.pickaxeObj = pickaxe.gameObject;
			m.particleTrans = particles;
			m.playerRigidbody = body;
			// The rider starts Sitting, the state in which the tutorial reads a rider past x 10 as
			// crashed.
			m._currentBodyState = CharacterManager.BodyState.Sitting;
		});
	}

	static CharacterStats Stats(string name, int unlockLevel)
	{
		// For Maya this gives the description key "character_maya" and the achievement name
		// "playerMaya".
		var s = new CharacterStats { name = name, unlockLevelPress = unlockLevel, unlockLevelRelease = unlockLevel, profileSpriteName = name, description = "character_" + name.ToLowerInvariant(), gcAchievementName = "player" + name };
		// One frame per BodyState value: state i uses frame i, and every state shares the same
		// head, scale, scarf and pickaxe offsets.
		int frames = Enum.GetValues(typeof(CharacterManager.BodyState)).Length;
		s.bodyStateFrameIndices = new int[frames];
		s.headPositions = new Vector2[frames];
		s.bodyScales = new Vector2[frames];
		s.scarfPositions = new Vector2[frames];
		s.pickaxePositions = new Vector2[frames];
		for (int i = 0; i < frames; i++)
		{
			s.bodyStateFrameIndices[i] = i;
			s.headPositions[i] = new Vector2(0, 0.8f);
			s.bodyScales[i] = new Vector2(0.5f, 0.5f);
			s.scarfPositions[i] = new Vector2(-0.2f, 0.6f);
			s.pickaxePositions[i] = new Vector2(0.2f, 0.2f);
		}
		s.headStateFrameIndices = new int[] { 0, 1, 2, 3, 4 };
		// Maya is the only character that can double jump.
		s.canDoubleJump = name == "Maya";
		s.backflipSpeed = 2;
		return s;
	}

	static Item Item(string name, bool autoSpawn, GameObject prefab, MinRangeInt spacing, float startClearance)
	{
		// By default an item is placed 1.5 units up and comes in chains of 3 to 5; Spawned
		// overrides both, so only the coin and the horn keep chains.
		return new Item
		{
			startClearance = startClearance,
			itemName = name,
			autoSpawn = autoSpawn,
			prefabs = Arr(new Item.Prefab { prefab = prefab }),
			placements = Arr(new Item.Placement(new MinRangeVector3(false, Vector3.up * 1.5f, Vector3.zero), new MinRangeVector3(false, Vector3.zero, Vector3.zero))),
			spacing = spacing,
			chainLength = new MinRangeInt(true, 3, 5)
		};
	}

	static void Pickup(GameObject p, Collectable.Type type, string powerUp)
	{
		Add<ItemPrefab>(p, i => i.initPoolSize = 5);
		Add<CircleCollider2D>(p, c => c.isTrigger = true);
		// Coins play "Coin" and pass a null power-up name; every other pickup plays "PowerUp".
		Add<Collectable>(p, c => { c.type = type; c.powerUpName = powerUp; c.collectSound = type == Collectable.Type.Coin ? "Coin" : "PowerUp"; });
	}

	static Keypoint Hill(float width, float height)
	{
		return new Keypoint { width = width, height = height };
	}

	static Keypoint Chasm(float width, float height)
	{
		// Every chasm built here is active and slows time; RunTerrain adds the ramp and warning
		// sign to one of them.
		return new Keypoint { width = width, height = height, isChasm = true, chasmActive = true, chasmUsesSlowmo = true };
	}

	// The title hills put a flat ledge at y -5 from x -10 to 30, where the run drops downhill; the rider sits on it at x 6,
	// short of x 10, past which the tutorial takes a sitting rider for a crashed one (TutorialManager.TutorialUpdate).
	static void TerrainData(TerrainManager t)
	{
		// Heights are steps from the previous point: from (-60, 15) the first hill ends at (-10,
		// -5), the flat one at (30, -5), and the third at (90, -30), where the tutorial zones
		// begin.
		t.keypointOrigin = new Vector2(-60, 15);
		t.titleScreenHills = Arr(Hill(50, -20), Hill(40, 0), Hill(60, -25));
		t.startingHills = Arr(Hill(80, -30), Hill(60, -15));
		t.terrainZones = Arr(new TerrainZone
		{
			name = "Hills",
			length = new MinRangeFloat(1000, 1000),
			hillTypes = Arr(
				new HillType { name = "Slope", size = new MinRangeVector2(new Vector2(40, -25), new Vector2(40, 15)), scale = new MinRangeFloat(1, 0.5f), segmentScale = 1 },
				new HillType { name = "Bump", size = new MinRangeVector2(new Vector2(30, 2), new Vector2(20, 6)), scale = new MinRangeFloat(1, 0.5f), segmentScale = 1 })
		});
		t.sequenceSpacing = new MinRangeFloat(300, 300);
		t.terrainLayerMask = 1 << TerrainLayer;
		// The grind mask also holds the terrain layer: 2048 | 4096 = 6144.
		t.terrainGrindLayerMask = (1 << TerrainLayer) | (1 << GrindLayer);
		RunTerrain(t);
	}

	// "Start Scene": the goal flag and the title with its zen icon, looked up by name from the title screen, and the
	// title's bird.
	static Birds BuildStartScene()
	{
		var scene = Go("Start Scene", null, new Vector3(20, 0, 0));
		Add<GoalFlag>(scene, f => f.levelLabel = Make<UILabel>("Flag Label", scene.transform));
		BuildGoalList("Start Goal List", scene.transform, false);
		var title = Go("Title", scene.transform, new Vector3(5, 12, 0));
		Make<UIPanel>("Title GUI", title.transform);
		var zen = Go("Zen GUI", title.transform);
		var icon = Make<UIWidget>("Zen Icon", zen.transform);
		Animations(icon.gameObject, "Show");
		// The bird settles on its perch on the ledge; a rider passing in a run, or a drag to the zen page, spooks it. It
		// wakes once it is whole. Its trigger rises from its middle, clear of the ledge, and reaches a rider passing by.
		Make<BirdPerch>("Bird Perch", scene.transform, null, new Vector3(5, -5, 0));
		var bird = Go("Bird", title.transform, new Vector3(0, -16, 0));
		// The bird is inactive while its components are set up, so reactivating it runs their
		// enable step with every field filled, letting it find its perch and randomise on enable.
		bird.SetActive(false);
		Add<SpriteInstance>(bird, b => { b.planeSize = Vector2.one; b.frameGrid = new Vector2(2, 2); });
		// The trigger is 3 by 3, lifted by 1.5, so it spans from the bird's origin to 3 units
		// above it.
		Add<BoxCollider2D>(bird, b => { b.isTrigger = true; b.size = new Vector2(3, 3); b.offset = new Vector2(0, 1.5f); });
		var birds = Add<Birds>(bird, b => { b.findPerchPointOnEnable = b.randomiseOnEnable = true; b.spookedStat.type = StatValue.Type.BirdsSpooked; });
		bird.SetActive(true);
		return birds;
	}
}
