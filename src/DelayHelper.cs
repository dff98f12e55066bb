using System;
using UnityEngine;

/// <summary>
/// Runs callbacks after a delay as coroutines owned by this component, so they stop if its object
/// is disabled or destroyed.
/// </summary>
public class DelayHelper : MonoBehaviour {
	
	public void DelayInvoke(Action a, float seconds){
		DelayInvoke(a, seconds, null);
	}
	
	public void DelayInvoke(Action a, float seconds, Action onComplete){
		StartCoroutine( ActionInvoke(a, seconds, onComplete) );
	}
	
	System.Collections.IEnumerator ActionInvoke(Action a, float seconds, Action onComplete) {
        // WaitForSeconds counts scaled time.
        yield return new WaitForSeconds(seconds);
        // onComplete runs only if a returns without throwing.
        a();
		if(onComplete != null){
			onComplete();
		}
	}
}
