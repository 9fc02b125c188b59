/*
 * Holds this object on the z axis at the two players' mid depth, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraTarget : MonoBehaviour
{
	public GameObject[] players;

	void Update()
	{
		transform.position = Vector3.forward * ((players[0].transform.position + players[1].transform.position) * 0.5f).z;
	}
}
