/*
 * Scrolls a staff-roll label loaded from the textdata/staffroll resource, one step per frame.
 */
using UnityEngine;
using System.Collections;

public class StaffRollControll : MonoBehaviour {
    private float posY;
    private float scrollSpeed = 0.8f;
    private float posMax = 3150.0f;
    private UIPanel panel;
    private UILabel label;
    
	void Start () {
        panel = gameObject.GetComponent<UIPanel>();
        label = GameObject.Find("staff").GetComponent<UILabel>();
        Object staff = Resources.Load("textdata/staffroll");
        label.text = staff.ToString();
        StartCoroutine(Scroll());
	}
    
    IEnumerator Scroll () {
        // The offset is posY times 0.8, and the loop stops once it reaches 3150, after 3938
        // frames. The clip centre y is 90 minus the offset, so the clip window shifts opposite to
        // the offset applied to this transform's Y.
        while(posMax > posY*scrollSpeed) {
            panel.clipRange = new Vector4(0f, -posY*scrollSpeed+90f, 885f, 270f);
            transform.SetLocalPositionY(posY*scrollSpeed);
            posY++;
            yield return null;
        }
        yield return 0;
    }
}
