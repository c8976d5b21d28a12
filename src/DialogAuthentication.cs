/*
 * Login dialog offering VK and Facebook sign-in. Show enables the '_active' child and plays the
 * open animation; Hide only plays the close animation, and HideEnd disables the child and clears
 * isShown.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class DialogAuthentication : MonoBehaviour
{
	GameObject objActive;
	Animator mainAnimator;
	bool isShown;
	VKHandler vkHandler;
	FBHandler fbHandler;

	void Start()
	{
		mainAnimator = gameObject.GetComponent<Animator>();
		GetComponent<RectTransform>().localPosition = new Vector2(GetComponent<RectTransform>().localPosition.x, 0);

		objActive = GameObject.Find(gameObject.name + "_active");
		vkHandler = GameObject.Find("model_vk").GetComponent<VKHandler>();
		fbHandler = GameObject.Find("model_fb").GetComponent<FBHandler>();
		
		Activate(false);
	}
	
	public void Show()
	{
		if(!isShown)
		{
			Activate(true);
			mainAnimator.SetBool("show", true);
		}
	}
	
	public void Hide()
	{
		mainAnimator.SetBool("show", false);
	}
	
	public void HideEnd()
	{
		Activate(false);
	}
	
	private void Activate(bool active)
	{
		objActive.SetActive(active);
		isShown = active;
	}

	public void ShowVKLogin() {        
        // Hide is passed as the callback for the handler to run, which closes the dialog.
        vkHandler.VKLoginManual(Hide);
    }
    
    public void ShowFBLogin() {
        fbHandler.LoginManual( Hide );
    }

	public bool IsNotLogin(){
		// True only when neither service reports a login.
		return !vkHandler.IsLoggedIn() && !fbHandler.IsLogin();
	}
}
