/*
 * Each frame after updates, moves a shadow object to the point where the ray from the shadow light
 * through its source meets the shadow plane.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	public Transform ShadowSource { get; set; }
	
	void LateUpdate ()
	{
        bool shouldEnable = false;

        if (ShadowSource.gameObject.activeInHierarchy)
        {
            ShadowInfo shadowInfo = SceneManager.Instance.ShadowInfo;

            if (shadowInfo != null && shadowInfo.ShadowLight.gameObject.activeInHierarchy && shadowInfo.ShadowLight.enabled)
            {

                Ray ray = new Ray(shadowInfo.ShadowLight.transform.position, ShadowSource.position - shadowInfo.ShadowLight.transform.position);

                float distance;

                if (shadowInfo.ShadowPlane.Raycast(ray, out distance))
                {
                    shouldEnable = true;
                    transform.position = ray.GetPoint(distance);
                }
            }
        }

        // The renderer is hidden when the source is inactive, there is no ShadowInfo, the light is
        // off, or the ray misses the plane.
        renderer.enabled = shouldEnable;
	}
}
