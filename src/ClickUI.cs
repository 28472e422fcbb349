/*
 * Raycasts a screen position against everything the current EventSystem's raycasters can hit, to
 * tell whether a pointer is over UI and which object it hits. Both methods give a negative answer,
 * false or null, when no EventSystem exists, and each call allocates a fresh pointer event and
 * result list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 处理鼠标和UGUI射线交互
/// </summary>
public class ClickUI
{
    public static bool IsPointerOverUIObject(Vector2 screenPosition)
    {
        if (EventSystem.current == null)
        {
            return false;
        }

        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(screenPosition.x, screenPosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public static GameObject getClickUi(Vector2 screenPosition)
    {
        if (EventSystem.current == null)
        {
            return null;
        }

        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(screenPosition.x, screenPosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        if (results.Count > 0)
        {
            // RaycastAll sorts its results front to back, so index 0 is the topmost object under
            // the point.
            return results[0].gameObject;
        }
        return null;
    }

}
