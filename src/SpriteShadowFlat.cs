using UnityEngine;
/// <summary>
/// Creates a child object with a second SpriteInstance that copies this object's sprite from
/// another sheet and lays it on the terrain using the ShadowManager length and direction.
/// </summary>
public class SpriteShadowFlat : MonoBehaviour
{
	public int spriteSheetNumber = 2;
	[Range(0.0f, 2.0f)]
	public float lengthModifier = 1;
	[Range(0.0f, 1.0f)]
	public float curveModifier = 1;
	[Range(0.0f, 5.0f)]
	public float slopeModifier = 1;
	public enum HeightMode { UseTerrainInfo, FollowSprite, Static, GetOwnTerrainInfo };
	public HeightMode heightMode;
	public bool lerpNormal;
	public float lerpSpeed = 20;
	public bool dontUpdateWhenHidden = true;

	TerrainInfo terrainBelow = new TerrainInfo();
	bool init;
	void Awake()
	{
		// Registered in Awake and removed in OnDestroy, so the list holds every instance, enabled
		// or not.
		Singleton<GraphicsManager>.Instance.shadowScripts.Add(this);
		if(!this.enabled) //if shadows are disabled in inspector, turn off shadow object
		{
			if(shadowObj)
				shadowObj.SetActive(false);
		}
		// With shadows off globally the component disables itself, and Init waits until it is
		// enabled again.
		if(Singleton<GraphicsManager>.Instance.currentGraphicsSettings.enableShadows)
		{
			Init();
			// Awake also runs on disabled components; the new shadow must stay hidden until
			// OnEnable.
			if(!this.enabled) //disabled in inspector, keep the new shadow object hidden
				shadowObj.SetActive(false);
		}
		else
			this.enabled = false;
	}
	void OnDestroy()
	{
		if(Singleton<GraphicsManager>.Instance != null)
		{
			Singleton<GraphicsManager>.Instance.shadowScripts.Remove(this);
		}
	}
	void OnEnable()
	{
		if(!init)
			Init();
		startHeight = thisTrans.position.y;
		// The shadow is shown only while this object's z lies within -2 to 2.
		if(thisTrans.position.z > 2 || thisTrans.position.z < -2)
			shadowObj.SetActive(false);
		else
			shadowObj.SetActive(true);
	}
	void OnDisable()
	{
		if(shadowObj != null)
			shadowObj.SetActive(false);
	}
	float startHeight;
	GameObject thisObj;
	Transform thisTrans;
	SpriteInstance sprite;
	GameObject shadowObj;
	Transform shadowTrans;
	SpriteInstance shadowSprite;
	void Init()
	{
		//get references to the object and script
		thisObj = gameObject;
		thisTrans = transform;
		// A SpriteInstance on the same object is required.
		sprite = thisObj.GetComponent<SpriteInstance>();
		//create the shadow object
		shadowObj = new GameObject(thisObj.name+"_Shadow");
		shadowObj.layer = 21; //sprite-shadow layer (layer 20 is for 3d shadows, which colides with the sprites)

		shadowTrans = shadowObj.transform;
		// Parenting at zero offset and rotation makes the shadow move with this object.
		shadowTrans.parent = thisTrans;
		shadowTrans.localPosition = Vector3.zero;
		shadowTrans.localRotation = Quaternion.identity;
		// AddComponent runs the new sprite's Awake at once with default fields, so settings are
		// copied first and Init is called explicitly afterwards.
		shadowSprite = shadowObj.AddComponent<SpriteInstance>(); //add sprite instance script, copy core settings from sprite so the shadow has the same uv and size
		previousReverse = sprite.reverseSprite;
		shadowSprite.reverseSprite = previousReverse;
		shadowSprite.planeSize = sprite.planeSize;
		shadowSprite.planeOrientation = sprite.planeOrientation;
		shadowSprite.frameGrid = sprite.frameGrid;
		shadowSprite.UvDimensions = sprite.UvDimensions;
		shadowSprite.lowerLeftUV = sprite.lowerLeftUV;
		shadowSprite.currentFrame = sprite.currentFrame;
		shadowSprite.sheetNumber = spriteSheetNumber;
		shadowSprite.Init();
		shadowSprite.SetFrame(sprite.currentFrame);



		startHeight = thisTrans.position.y;
		// Read once here; later MeshGenerator changes do not reach this shadow.
		curveDepth = Singleton<MeshGenerator>.Instance.curveDepth * curveModifier;
		slopeAdjust = Singleton<MeshGenerator>.Instance.slopeAdjust * slopeModifier;

		init = true;
	}
	float shadowLength, shadowDirection;
	float shadowLengthPrev, shadowDirectionPrev;
	float curveDepth, slopeAdjust;
	void FixedUpdate()
	{
		// FixedUpdate only flags a change; Update applies it, so shadow parameters are read at
		// physics rate and applied at frame rate.
		if(!shadowObj.activeSelf) // shadow is not active
			return;
		//get shadow details
		shadowLength = Singleton<ShadowManager>.Instance.shadowLength * lengthModifier;
		shadowDirection = Singleton<ShadowManager>.Instance.shadowDirection;

		//check if any values have changed since last update; call upate function if yes
		if(shadowLength != shadowLengthPrev || shadowDirection != shadowDirectionPrev)
		{
			shadowLengthPrev = shadowLength;
			shadowDirectionPrev = shadowDirection;
			hasChanged = true;
		}
	}
	bool previousReverse;
	void Update()
	{
		if(!shadowObj.activeSelf) // shadow is not active
			return;
		//get sprite values
		if(sprite.reverseSprite != previousReverse)
		{
			previousReverse = sprite.reverseSprite;
			shadowSprite.SetDirection( previousReverse );
			hasChanged = true;
		}
		// previousFrame starts at 0, so a sprite starting on frame 0 sends no frame until it
		// changes.
		if(sprite.currentFrame != previousFrame)
		{
			shadowSprite.SetFrame(sprite.currentFrame);
			previousFrame = sprite.currentFrame;
			hasChanged = true;
		}
		currentPosition = thisTrans.position;
		currentRotation = thisTrans.rotation;
		//check if any values have changed since last update; call upate function if yes
		if(currentPosition != previousPosition || currentRotation != previousRotation)
		{
			previousPosition = currentPosition;
			previousRotation = currentRotation;
			hasChanged = true;
		}
		
		if(hasChanged)
			UpdateShadowSprite();
	}
		Vector3 currentPosition;
		Quaternion currentRotation;
		Vector3 previousPosition;
		Quaternion previousRotation;
		int previousFrame;
	
	void UpdateShadowSprite() //only called when something has changed
	{
		TerrainInfo newTerrainBelow = sprite.terrainBelow;
		// Normal and direction come from sprite.terrainBelow in every mode except
		// GetOwnTerrainInfo; the other modes differ only in position.
		switch(heightMode)
		{
		case HeightMode.GetOwnTerrainInfo: //get terrain for the shadow object position
			newTerrainBelow = TerrainManager.GetTerrainBelow(thisTrans.position);
			terrainBelow.position = newTerrainBelow.position;
			break;
		case HeightMode.UseTerrainInfo: //use this sprites "sprite.terrainbelow"
			terrainBelow.position = newTerrainBelow.position;
			break;
		case HeightMode.FollowSprite: // alwyas follows vertical position of sprite
			// Puts the contact point at the sprite's bottom edge.
			terrainBelow.position = thisTrans.position - thisTrans.up *(sprite.planeSize.y/2);
			break;
		case HeightMode.Static: // same height as sprite's starting height
			// Example with world-up: planeSize.y 2, start y 1, current y 3 gives 3 - (1 + 2) = 0,
			// the bottom edge at the starting height.
			terrainBelow.position = thisTrans.position - thisTrans.up *(sprite.planeSize.y/2+(thisTrans.position.y-startHeight));
			break;
		}
		if(lerpNormal)
		{
			// Runs only on frames where something changed, so the blend stalls while nothing
			// moves.
			terrainBelow.normal = Vector3.Lerp(terrainBelow.normal,newTerrainBelow.normal,Time.deltaTime*lerpSpeed);
			terrainBelow.direction = Vector3.Lerp(terrainBelow.direction,newTerrainBelow.direction,Time.deltaTime*lerpSpeed);
		}
		else
		{
			terrainBelow.normal = newTerrainBelow.normal;
			terrainBelow.direction = newTerrainBelow.direction;
		}
		// Passed by ref, so the callee can write back into these fields.
		shadowSprite.spriteManager.Transform(shadowSprite.thisSprite, ref terrainBelow, ref shadowLength, ref shadowDirection, ref curveDepth, ref slopeAdjust);
		
		hasChanged = false;
	}
	bool hasChanged;
}
