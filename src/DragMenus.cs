/*
 * Lets the player slide this menu sideways and snaps it back inside its range on release. Start
 * stores L and R, the offsets to the left and right markers. These set the lower bound L - R used
 * by OnDrag and OnPress; for example, L = 2 and R = 10 give -8.
 */
using UnityEngine;

public class DragMenus : MonoBehaviour
{
    public GameObject G_Left;
    public GameObject G_Right;
    
    private float L=0;
    private float R = 0;

    private void Start()
    {
        L=this.transform.position.x-G_Left.transform.position.x;
        R = G_Right.transform.position.x-this.transform.position.x;
    }
    void OnDrag(Vector2 delta)
    {
        if (this.transform.position.x > 1)
            return;
        if (this.transform.position.x < (L - R - 1))
            return;
        // Each drag unit moves 0.016 world units, so a delta of 100 shifts x by 1.6.
        TempV3.x = this.transform.position.x + delta.x * 0.016f;
        TempV3.y = this.transform.position.y;
        this.transform.position = TempV3;
    }
    void OnPress(bool Down)
    {
        if (!Down)
        {
            if (this.transform.position.x > 0)
            {
                TweenPosition.Begin(this.gameObject, 0.5f, new Vector3(0, 0, 0));
            }
            if ((L - R) > this.transform.position.x)
            {
                TweenPosition.Begin(this.gameObject, 0.5f, new Vector3(L-R, this.transform.position.y, this.transform.position.z));
            }
        }
    }
    Vector3 TempV3 = Vector3.zero;
}
