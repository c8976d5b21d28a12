using UnityEngine;

public class Locking : MonoBehaviour {

	/// <summary>
	/// Static and shared by every instance. Each Lock needs a matching Unlock.
	/// </summary>
	static int lockCounter = 0;

	GameObject objLock;

	// Use this for initialization
	void Start () 
	{
		objLock = GameObject.Find ("Lock");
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
