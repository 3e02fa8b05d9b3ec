using UnityEngine;

/// <summary>
/// The tracker half of Morpheus: the HMD client's result codes and the head pose.
/// </summary>
public partial class Morpheus
{
	/// <summary>
	/// Result codes of the HMD client calls.
	/// </summary>
	protected enum hmdError
	{
		Success = 0,
		NotReady = 1,
	}

	/// <summary>
	/// Asks the HMD client for the pose, predicted forwardPredictionUS ahead, at most once a frame;
	/// later calls in the same frame get the same pose. The translation is in world units (meters
	/// times scaleFromMeters). Until the server is connected (never, while HMDServerAddress is
	/// empty) the client is not called and the result is false.
	/// </summary>
	protected bool _UpdateTracker(out Vector3 translation, out Quaternion rotation)
	{
		if (_lastTrackerUpdate != Time.frameCount)
		{
			if (_initializationState != eInitializationState.INITIALIZATION_DONE || _hmdHandle == System.IntPtr.Zero)
			{
				translation = Vector3.zero;
				rotation = Quaternion.identity;
				return false;
			}

			float quatX, quatY, quatZ, quatW;
			float posX, posY, posZ;
			int err = PrxHmdUpdate(_hmdHandle, forwardPredictionUS, out quatX, out quatY, out quatZ, out quatW, out posX, out posY, out posZ);
			if (err != (int)hmdError.Success)
			{
				// NotReady only means no pose yet.
				if (err != (int)hmdError.NotReady)
				{
					Debug.Log("Error: Unexpected error: " + err);
				}
				translation = Vector3.zero;
				rotation = Quaternion.identity;
				return false;
			}

			_trackerRotation = new Quaternion(quatX, quatY, quatZ, quatW);
			_trackerTranslation = new Vector3(posX, posY, posZ) * scaleFromMeters;
			_lastTrackerUpdate = Time.frameCount;
		}

		translation = _trackerTranslation;
		rotation = _trackerRotation;
		return true;
	}
}
