/*
 * Abstract base whose subclasses each implement DestroyCell.
 */
using UnityEngine;

public abstract class CellDestroyer : MonoBehaviour {

	public abstract void DestroyCell();
}
