using UnityEngine;
 
public class DebugBones : MonoBehaviour
{
	public void Awake()
		{
			// Keeps a single log overlay across scene loads; any later copy destroys itself.
			DontDestroyOnLoad (this);
			if (FindObjectsOfType (GetType ()).Length > 1)
				Destroy (gameObject);		
		}
	
    void Start(){
        for(int i = 0; i < textsGUI.GetLength(0); i++)
        {
            textsGUI[i] = string.Empty;
        }
    }
 
    string[] textsGUI = new string[10]; // HERE can change amount of text lines
    int interval = 30; // HERE can change height of the text
    void OnGUI(){
        GUI.color = Color.yellow;
        for(int i = 0; i < textsGUI.GetLength(0); i++)
        {
            GUI.Label(new Rect(5, i * interval, Screen.width - 30, 50), textsGUI[i]);
        }
    }
 
    /// <summary>
    /// Scrolls lines up one slot and writes the new message into the bottom slot, dropping the
    /// oldest.
    /// </summary>
    public void Trace(string message){
        for(int i = 0; i < textsGUI.GetLength(0) - 1; i++)
        {
            textsGUI[i] = textsGUI[i + 1]; // Raises text lines and clean the last one to new job
        }
 
        textsGUI[textsGUI.GetLength(0) - 1] = message;
    }
}
