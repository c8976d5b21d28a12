/*
 * Holds two audio sources and starts each from its own parameterless method.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogoBonesAnims : MonoBehaviour {

	public AudioSource sound;
	public AudioSource theme;

	void SoundFxStart()
	{
		sound.Play ();
	}
	void ThemeStart()
	{
		theme.Play ();
	}
}
