/*
 * A ScrollRect that, when a drag ends, hides its content's Image, waits 0.1 seconds, stops
 * scrolling, notifies the bridge object for the current game mode and shows the Image again.
 * Beginning a drag sets a shared flag recording that the user scrolled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TestModeScrollRect : ScrollRect
{
    public TestBridge  Bridge;
    public GameObject Obj;
    public override  void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        // The Image stays off until EndDragAnim re-enables it.
        content.GetComponent<Image>().enabled = false;
        StartCoroutine("EndDragAnim");
    }
    public IEnumerator EndDragAnim()
    {
        yield return new WaitForSeconds(0.1f);

        // This zeroes any inertial velocity left after the delay.
        StopMovement();
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode) {
            FindObjectOfType<TestBridge> ().OnDragEnd ();
        }

		else if(Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			FindObjectOfType<TournamentBridge>().OnDragEnd();
		}
        content.GetComponent<Image>().enabled = true;
    }
    public override  void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        TechMgr.Datastore.GameDb.IsBridgeScrolledByUser = true;
    }
}
