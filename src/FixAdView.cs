/*
 * Sizes the panel's rect from the screen's aspect at a width of 1024, leaving room for a title of
 * m_TitleHeight.
 */
using UnityEngine;

public class FixAdView : MonoBehaviour {

    public float m_TitleHeight = 60;
    void Start () {
        // Example: a 1080x1920 screen gives _Height ≈ 1820.4, so SetRect receives y ≈ -940.2 and a
        // height of ≈ 1760.4.
        var anchorBottom = GetComponent<UIPanel>();
        //计算最大高度
        var _Height = 1024f * Screen.height / Screen.width;

        //设置发生变化 
        //从底部点向上计算 
        anchorBottom.SetRect(0, -0.5f* _Height-0.5f* m_TitleHeight, 2000, _Height- m_TitleHeight);
    }
}
