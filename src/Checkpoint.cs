/*
 * Forwards a Player-tagged collider entering this trigger to GameScript's checkpoint sequence.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	void OnTriggerEnter(Collider coll)
	{
		if(coll.CompareTag("Player"))
		{
			GameScript.Instance.NextCheckpoint(this);
		}
	}
}
