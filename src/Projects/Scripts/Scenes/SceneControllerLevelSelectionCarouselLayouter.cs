/*
 * Lays out the level icons of a carousel as points on a circle seen in perspective. setup builds
 * transformMatrix: a scale by radius, then a pitch about x, then a move back along z. It also
 * stores scaleFactor, the depth of the circle's front point. carouselMenuLayoutItem turns each
 * item's offset into an angle on that circle, projects it to a screen position and scale, and sets
 * the item's visibility, sorting layer, touch handling and opacities. setup has to run before any
 * layout, since both fields start as zero.
 */
using UnityEngine;

public class SceneControllerLevelSelectionCarouselLayouter : ModulesCarouselMenuLayouter
{
	public float radius;
	public float pitchAngle;
	public float itemSpacing;
    public GameObject backgroundNode;
	
	private float scaleFactor;
	private Matrix4x4 transformMatrix;
	
	
	public void setup()
	{
		Matrix4x4 xRotMat = new Matrix4x4();
		Vector3 v = new Vector3(1.0f, 0.0f, 0.0f);
		xRotMat = Km.mat4RotationAxisAngle(xRotMat, v, pitchAngle);
		
		Matrix4x4 transMat = new Matrix4x4();
		transMat = Km.mat4Translation(transformMatrix, 0.0f, 0.0f, -1.0f - 2.0f * radius); /* -2.0f *  = beaware of Z-Fighting (surface near clipping plane)! -> Z is descending towards virwer! */
		
		Matrix4x4 scaleMat = new Matrix4x4();
		scaleMat = Km.mat4Scaling(scaleMat, radius, radius, radius);
		
		transformMatrix = transMat * xRotMat;
		transformMatrix = transformMatrix  * scaleMat;
		
		Vector3 v0 = new Vector3(0.0f, -1.0f, 0.0f);
		Vector3 vTrans = new Vector3();
		
		vTrans = Km.vec3Transform(vTrans, v0, transformMatrix);
		// The front point (0,-1,0) gets depth -scaleFactor, so an item placed there is drawn at
		// scale scaleFactor / -z = 1.
		scaleFactor = vTrans.z * -1.0f;
	}

	/** Returns "|offset| <= 2.5f" to specify the item looping end condition. */
	public bool carouselMenuLayoutItem(ModulesCarouselMenu carouselMenu, GameObject item, float offset, float itemWidth)
	{
		// Arc length over radius gives the angle; subtracting half pi puts offset 0 at (0,-1), the
		// front of the circle.
		float arcPos = offset * itemWidth * itemSpacing;
		float angle = arcPos / radius;
		float rotatedAngle = angle - (0.5f * Mathf.PI);
		
		Vector3 pos = new Vector3(Mathf.Cos(rotatedAngle), Mathf.Sin(rotatedAngle), 0.0f);
		Vector3 vOut = new Vector3();
		
		vOut = Km.vec3Transform(vOut, pos, transformMatrix);
		
		// Dividing by -z is the perspective projection, so farther items move toward the centre
		// and shrink.
		Vector3 vScreen = new Vector3(radius * vOut.x / -vOut.z, radius * vOut.y / -vOut.z);
		item.transform.localPosition = vScreen;
		
		Vector3 localScale = item.transform.localScale;
		localScale.x = scaleFactor / -vOut.z;
		localScale.y = scaleFactor / -vOut.z;
		item.transform.localScale = localScale;

		// Items whose angle magnitude reaches this limit, near the back of the circle, are
		// deactivated.
		if(Mathf.Abs(angle) < 2.9670596f) {
			item.SetActive(true);
		}
		else {
			item.SetActive(false);
		}

		
		if(item.activeSelf)
		{
			// The z offset sign decides the layer: positive goes to "Menu2" with taps enabled,
			// otherwise "Menu_1" with taps disabled.
			setZOrderForItem(vOut.z + 2.0f * radius - 2.0f, item);
		}
		
		SceneNodeLevelIconNode iconNode = item.GetComponent<SceneNodeLevelIconNode>();
		
		float offsetAbs = Mathf.Abs(offset);
		
		// Icon, number and header opacity follow depth, while stars and padlock fade with the
		// distance of the offset from centre; both are clamped to 0 to 1.
		float opacity = Mathf.Clamp(UtilsGameMath.lerpf(vOut.z + 2.0f * radius + 1.0f, 0.0f, -scaleFactor, 1.0f, 0.15f), 0.0f, 1.0f);
		
		float opacityPadlock = Mathf.Clamp(UtilsGameMath.lerpf(offsetAbs, 1.0f, 2.0f, 1.0f, 0.0f), 0.0f, 1.0f);
		
		GameUtils.setOpacityForGameObjectSprite(iconNode.iconNode, opacity);
        if(iconNode.numberTextNode != null)
            iconNode.numberTextNode.setOpacity(opacity);
		GameUtils.setOpacityForGameObjectSprite(iconNode.headerNode  , opacity);
		GameUtils.setOpacityForGameObjectSprite(iconNode.star1Node   , opacityPadlock);
		GameUtils.setOpacityForGameObjectSprite(iconNode.star2Node   , opacityPadlock);
		GameUtils.setOpacityForGameObjectSprite(iconNode.star3Node   , opacityPadlock);
		GameUtils.setOpacityForGameObjectSprite(iconNode.padlockNode , opacityPadlock);

		return (offsetAbs <= 2.5f);
	}

	private void setZOrderForItem(float zOrder, GameObject item)
	{
		ModulesTapGestureRecognizer tapGest = item.GetComponent<ModulesTapGestureRecognizer>();
		if(zOrder > 0.0f)
		{
			GameUtils.setSortingLayerForObject(item.transform, "Menu2");
			tapGest.setTouchDelegateEnabled(true);
		}
		else
		{
			GameUtils.setSortingLayerForObject(item.transform, "Menu_1");
			tapGest.setTouchDelegateEnabled(false);
		}
	}

}
