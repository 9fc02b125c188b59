using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// Turns the transform towards the target, a step of speed times the frame time each call.
	/// </summary>
	public static void SmoothLookAt(this Transform transform, Vector3 target, float speed)
	{
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target - transform.position), speed * Time.deltaTime);
	}
}
