using UnityEngine;

// The elder: ElderManager inserts a flat stretch where an elder sleeps; a rider passing wakes him, he chases behind the
// rider and swipes with his stick (the "Elder" trigger) until a chasm ahead loses him.
public static partial class GameScene
{
	static int elderItem;

	// The elder is an item that its sequence places; the pool must not hide it while it runs off its spawn point.
	static void ElderItem(ItemManager m)
	{
		var elder = Placed("Elder", Prefab("Elder", ElderPrefab), 1.5f);
		elder.dontAutoHide = true;
		elderItem = m.terrainItems.Length;
		System.Array.Resize(ref m.terrainItems, elderItem + 1);
		m.terrainItems[elderItem] = elder;
	}

	// The first elder within half a minute of riding; while he chases, a chasm comes once his stretch is passed.
	static void ElderData(ElderManager e)
	{
		var flat = Hill(60, 0);
		flat.hasPatterns = true;
		var elder = new ItemPattern { type = ItemPattern.Type.Single, position = new Vector3(30, 0, 0), item = new Item.Selector { index = elderItem } };
		flat.itemPatterns = new ItemPatternEmbed { type = ItemPatternEmbed.Type.New, patterns = Arr(elder) };
		e.elderSequences = Arr(new CustomSequence { sequenceName = "Elder", removeObstacles = true, keypoints = Arr(Hill(40, -10), flat, Hill(40, -10)) });
		e.difficultyLevels = Arr(new Elder.Difficulty { name = "Elder", noChasmDistance = 0 });
		e.elderSpacing = new MinRangeFloat(1500, 1000);
		e.firstElderInsert = 300;
	}

	// The pooled root holds the elder, who hides the root once he has stopped out of sight. His box, clear of the ground
	// he sleeps on, wakes him when the rider passes; the stick's box, live during a swipe, is the "Elder" trigger.
	static void ElderPrefab(GameObject p)
	{
		Add<ItemPrefab>(p, i => i.initPoolSize = 1);
		var g = Go("Elder", p.transform);
		Add<BoxCollider2D>(g, b => { b.isTrigger = true; b.size = new Vector2(2, 2.5f); b.offset = new Vector2(0, 0.25f); });
		var sprite = Sprite("Elder Sprite", g.transform);
		sprite.planeSize = new Vector2(2, 3);
		var body = Go("Body", sprite.transform);
		var arm = Go("Arm", body.transform);
		var stick = Go("Stick", arm.transform);
		var hit = Go("Stick Collider", stick.transform);
		hit.tag = "Elder";
		Add<BoxCollider2D>(hit, b => { b.isTrigger = true; b.size = new Vector2(6, 4); });
		Add<RenableCollider>(hit);
		var trail = Go("Stick Trail", stick.transform);
		hit.SetActive(false);
		trail.SetActive(false);
		Add<Elder>(g, e =>
		{
			e.llamaSprite = sprite;
			e.spriteTrans = sprite.transform;
			e.bodyTrans = body.transform;
			e.headTrans = Go("Head", body.transform).transform;
			e.armTrans = arm.transform;
			e.stickTrans = stick.transform;
			e.stickCollider = hit;
			e.stickTrail = trail;
			e.stickTrailScript = Add<TimedTrailRenderer>(trail);
			e.sleepingObj = Go("Sleeping", g.transform);
			e.runningObj = Go("Running", g.transform);
			e.runParticles = Add<ParticleSystem>(Go("Run Particles", g.transform));
			e.elderMaterial = new Material((Shader)null);
		});
	}
}
