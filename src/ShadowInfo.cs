/*
 * Describes where shadows fall: a plane through this object's position, the light that casts them,
 * and half sizes that are drawn as a gizmo.
 */
using UnityEngine;

public class ShadowInfo : MonoBehaviour
{
	public Vector3 PlaneCenter
	{
		get { return transform.position; }
	}
	
	public Plane ShadowPlane
	{
		get
		{
			// All three points share the center's height, so the plane is horizontal at this
			// object's y.
			var farTopLeftCorner = PlaneCenter;
			farTopLeftCorner.x += PlaneXHalfSize;
			
			var farTopRightCorner = PlaneCenter;
			farTopRightCorner.x -= PlaneXHalfSize;
			
			var closeCorner = PlaneCenter;
			closeCorner.z += PlaneZHalfSize;
			return new Plane(farTopLeftCorner, farTopRightCorner, closeCorner);
		}
	}
	
	public Light ShadowLight;
	public float PlaneXHalfSize;
	public float PlaneZHalfSize;
    public float AOFalloff;

	protected void OnDrawGizmosSelected ()
	{
		Gizmos.DrawWireCube (PlaneCenter, new Vector3(PlaneXHalfSize * 2, 0.0f, PlaneZHalfSize * 2));
	}
}
