/*
 * Switches the view to a "LadderCamera" child of an object entering this trigger, and back to the
 * previous main camera when that object leaves.
 */
using System;

[Serializable]
public class LadderCameraSwitch : UnityEngine.MonoBehaviour
{
    private UnityEngine.GameObject originalCamera;
    
    private UnityEngine.GameObject ladderCamera;
    
    public virtual new void OnTriggerEnter(UnityEngine.Collider coll)
    {
        if (!coll.gameObject.transform.Find("LadderCamera"))
        {
            return;
        }
        originalCamera = UnityEngine.Camera.main.gameObject;
        ladderCamera = coll.gameObject.transform.Find("LadderCamera").gameObject;
        originalCamera.active = false;
        ladderCamera.active = true;
        // Tagging it MainCamera makes Camera.main resolve to the ladder camera while it is active.
        ladderCamera.gameObject.tag = "MainCamera";
    }
    
    public virtual new void OnTriggerExit(UnityEngine.Collider coll)
    {
        if (!coll.gameObject.transform.Find("LadderCamera") || !ladderCamera)
        {
            return;
        }
        ladderCamera.active = false;
        // The restored camera starts from where the ladder camera was, and the tag is removed so
        // Camera.main finds the original camera again.
        originalCamera.transform.position = ladderCamera.transform.position;
        originalCamera.active = true;
        ladderCamera.gameObject.tag = "Untagged";
    }
    
    public virtual void Main()
    {
    }
}
