/*
 * Initializes the Playhaven SDK with a token and a secret at start, and sends an app-open request
 * at start and again each time the app resumes from pause.
 */
using UnityEngine;

public class PlayhavenController : MonoBehaviour
{
    void Start()
    {
        string tokenBone = "YOUR_PLAYHAVEN_TOKEN";
        string secretBone = "YOUR_PLAYHAVEN_SECRET";
        Playhaven.init(tokenBone, secretBone);
        Playhaven.requestAppOpen();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            Playhaven.requestAppOpen();
        }
    }

    void Update()
    {
    }
}
