/*
 * Each frame, this hides an arrow when the object's local x or y, chosen by dir, lies within
 * Margin of the matching limit, and shows it otherwise.
 */
using UnityEngine;

public class HideArrow : MonoBehaviour {
    
    [SerializeField]
    private Direction dir;
    private enum Direction { horizontal, vertical }

    public GameObject minArrow;
    public GameObject maxArrow;

    public float minLimit;
    public float maxLimit;
    public float Margin;

    void Start () {        
    }

    void Update () {

        float posEle;
        if( dir == Direction.horizontal ) {
            posEle = this.transform.localPosition.x;
        } else {
            posEle = this.transform.localPosition.y;
        }

        // The min arrow hides for positions in [minLimit − Margin, minLimit + Margin); with
        // minLimit 0 and Margin 5, a position of 3 hides it and 5 shows it.
        if( minLimit - Margin <= posEle && posEle < minLimit + Margin ) {
            minArrow.SetActive( false );
        } else {
            minArrow.SetActive( true );
        }
        
        if( maxLimit + Margin >= posEle && posEle > maxLimit - Margin ) {
            maxArrow.SetActive( false );
        } else {
            maxArrow.SetActive( true );
        }
    }
}
