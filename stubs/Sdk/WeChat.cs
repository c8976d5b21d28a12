// Stand-in for the WeChat plugin's component (WeChatPluginScript): the share settings it holds.
using UnityEngine;

public class WeChatPluginScript : MonoBehaviour
{
    public enum imageUploadType
    {
        TYPE_TEXTURE
    }

    public bool m_isMomentsSupported;
    public bool m_isMoments = true;
    public imageUploadType m_thumbType;
    public string m_title;
    public string m_desc;
}
