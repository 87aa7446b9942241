/*
 * Marks its GameObject to persist across scene loads.
 */
using UnityEngine;

public class ADS : MonoBehaviour 
{
	void Start () 
	{
		DontDestroyOnLoad(gameObject);
	}
}
