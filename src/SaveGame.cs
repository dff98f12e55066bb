/*
 * Defines a component whose Start and Update methods are both empty.
 */
using UnityEngine;

public class SaveGame : MonoBehaviour
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
