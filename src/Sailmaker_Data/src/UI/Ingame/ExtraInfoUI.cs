/*
 * Shows its GameObject only while it holds a non-null ResourceInfo.
 */
using UnityEngine;

public class ExtraInfoUI : MonoBehaviour
{
    public ResourceInfo info;

    public void SetInfo(ResourceInfo newInfo)
    {
        info = newInfo;
        gameObject.SetActive(newInfo != null);
    }
}
