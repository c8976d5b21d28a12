/*
 * Reports grounding by tracking the names of non-trigger colliders currently inside this trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckGround: MonoBehaviour
{
    List<string> groundList = new List<string>();

    void OnTriggerEnter2D(Collider2D col)
	{
		if (!col.isTrigger)
		{
			groundList.Add(col.name);
		}
	}
	
	void OnTriggerExit2D(Collider2D col)
	{
		if (!col.isTrigger)
		{
			groundList.Remove(col.name);
		}
	}
	
	public bool IsGrounded()
	{
		for(int i = groundList.Count - 1; i >= 0; i--){
			// Entries whose name GameObject.Find can't resolve are pruned before counting, and
			// that includes inactive objects.
			if(GameObject.Find( groundList[i] ) == null){
				groundList.RemoveAt(i);
			}
		}
		
		if(groundList.Count > 0)
		{
			return true;
		}
		return false;

	}
	
	public void ClearList(){
		groundList.Clear();
	}
}
