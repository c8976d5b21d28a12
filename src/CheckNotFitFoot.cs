/*
 * Runs a stored callback once, on the first contact with a GroundCollider-tagged object, then
 * clears the callback and deactivates its own object.
 */
using System;
using UnityEngine;

public class CheckNotFitFoot : MonoBehaviour
{
	private Action funcRun;

	public void SetFunc( Action func ) 
	{
		funcRun = func;
	}

	void OnTriggerEnter2D( Collider2D col )
	{
		if ( col.gameObject.tag == "GroundCollider" && funcRun != null ) {
			funcRun();
			funcRun = null;
			Disable();
		}
	}
	
	private void Disable()
	{
		if(gameObject.activeSelf){
			gameObject.SetActive(false);
		}
	}
}
