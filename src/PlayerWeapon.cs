/*
 * Base for weapons. activite and deactivite toggle the flag that subclasses check before acting,
 * and the empty virtual pointer hooks let each weapon react only to the earth input events it
 * needs. It also supplies raycasts from screen points through the main camera, a default progress
 * of 1 and a helper that places tap effects on hit surfaces.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerWeapon : MonoBehaviour
{
    public PlayerWeaponData data;
    public Sprite icon;

    /// <summary>
    /// Read by subclasses to ignore input and updates while inactive.
    /// </summary>
    protected bool _isActiviated = false;

    public virtual void activite()
    {
        _isActiviated = true;

        GameController.instance.gameLibrary.leftBall.doIdleAnimation();
        GameController.instance.gameLibrary.rightBall.doIdleAnimation();
    }

    public virtual void onEarthPointerStart(BaseEventData baseEvent)
    {
    }

    public virtual void onEarthPointerEnd(BaseEventData baseEvent)
    {
    }

    public virtual void onEarthDragStart(BaseEventData baseEvent)
    {
    }

    public virtual void onEarthDragEnd(BaseEventData baseEvent)
    {
    }

    public virtual void onEarthDrag(BaseEventData baseEvent)
    {
    }

    public virtual void onEarthTap(BaseEventData baseEvent)
    {
    }

    public virtual void deactivite()
    {
        _isActiviated = false;
    }

    protected bool raycast(Vector3 screenPoint, out RaycastHit hit)
    {
        // Hits the BG and Objects layers up to 9999 units away.
        int mask = (1 << LayerMask.NameToLayer("BG") | 1 << LayerMask.NameToLayer("Objects"));
        return Physics.Raycast(Camera.main.ScreenPointToRay(screenPoint) , out hit, 9999, mask);
    }

    /// <summary>
    /// Despite its name, layer is used as a bit mask; raycastGround passes one.
    /// </summary>
    protected bool raycast(Vector3 screenPoint, out RaycastHit hit, int layer)
    {
        return Physics.Raycast(Camera.main.ScreenPointToRay(screenPoint), out hit, 9999, layer);
    }

    protected bool raycastGround(Vector3 screenPoint, out RaycastHit hit)
    {
        int mask = (1 << LayerMask.NameToLayer("BG"));
        return raycast(screenPoint, out hit, mask);
    }

    /// <summary>
    /// Weapons without a cool-down are always ready.
    /// </summary>
    public virtual float getProgress()
    {
        return 1;
    }

    public bool isActiviated()
    {
        return _isActiviated;
    }

    public GameObject createTapEffect(GameObject source, RaycastHit hit)
    {
        GameObject go = Instantiate(source);
        go.transform.position = hit.point;
        // Aligns the effect's up axis with the surface normal and resets its scale to the
        // prefab's.
        go.transform.up = hit.normal;
        go.transform.localScale = source.transform.localScale;

        return go;
    }
}
