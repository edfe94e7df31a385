/*
 * Subscribes Hello to the "test" event on start and dispatches that event with obj every frame, so
 * the payload prints each frame.
 */
using PELDENOR;
using NW.GameFacde;
using UnityEngine;
public class EventTest : MonoBehaviour
{
    public GameObject obj;
    void Start()
    {
        Facde.M_Event.AddEventListener("test",Hello);
    }
    void Update()
    {
        Facde.M_Event.DispatchEvent("test",obj);
    }

    public void Hello(EventArgs notice)
    {
        print(notice.param);
    }
}
