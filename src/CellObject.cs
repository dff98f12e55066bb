/*
 * Base for cell content: the hooks mirror Cell's forwarded calls, and Awake caches References from
 * the main camera so subclasses can use it.
 */
using UnityEngine;

public abstract class CellObject : MonoBehaviour {


	protected References references;
	private Cell container;
	protected Cell cell{
		get{
			
			// Found on the parent on first use, then cached.
			if(container==null){
				container = transform.parent.GetComponent<Cell>();
			}
			
			return container;
		}
	}
	
	void Awake () {
		references = Camera.main.GetComponent<References>();
	}
	
	
	public abstract void ObjectStart();
	
	public abstract void GridUpdate(float turnTime);
	
	public abstract void GridNewTurn();
	
	public abstract void DestroyAtGridEnd();
	
	public abstract int TryEnter();
	
	public abstract void Enter();
	
	public abstract void AddedToPath();
		
	public abstract void EnemyDeath();
}
