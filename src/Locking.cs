using UnityEngine;

public class Locking : MonoBehaviour {

	/// <summary>
	/// Static and shared by every instance of a scene. Each Lock needs a matching Unlock; Start
	/// sets it back to 0, so a lock left by an unloaded scene does not carry over.
	/// </summary>
	static int lockCounter = 0;

	GameObject objLock;

	// Use this for initialization
	void Start () 
	{
		objLock = GameObject.Find ("Lock");
		lockCounter = 0;
	}

	public void Lock()
	{
		if(lockCounter == 0)
			objLock.SetActive (true);

		lockCounter ++;
	}

    public void Unlock()
	{
		lockCounter --;

        if(lockCounter == 0)
			objLock.SetActive (false);
	}
}
