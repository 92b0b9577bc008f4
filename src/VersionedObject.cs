/*
 * Sets its GameObject active only on Android or iOS when the matching flag is on, and always in
 * the Windows editor; every other platform deactivates it on Awake.
 */
using UnityEngine;

public class VersionedObject : MonoBehaviour
{
    public bool m_android = true;
    public bool m_iOS = true;

    void Awake()
    {
        bool isActive = false;
        if (m_android && Application.platform == RuntimePlatform.Android)
        {
            isActive = true;
        }
        if (m_iOS && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            isActive = true;
        }
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            isActive = true;
        }
        // SetActive is called only when the state actually changes.
        if (gameObject.activeSelf != isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
