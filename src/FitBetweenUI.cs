/*
 * Runs once at Start to stretch this RectTransform vertically between the top and bottom elements,
 * then caps its height at maxHeight.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FitBetweenUI : MonoBehaviour {

    public RectTransform canvasRect;
    public float maxHeight;
    public RectTransform top;
    public RectTransform bottom;

    void Start()
    {

        RectTransform myRecTransfrom = gameObject.GetComponent<RectTransform>();

        // The anchor difference times the canvas height shifts top's offset into this element's
        // anchor space; for example, anchors of 0.9 versus 0.8 on a 1000-high canvas add 100.
        myRecTransfrom.offsetMax =
            new Vector2(
                myRecTransfrom.offsetMax.x ,
                top.offsetMax.y + (-myRecTransfrom.anchorMax.y + top.anchorMax.y) * canvasRect.sizeDelta.y);

        myRecTransfrom.offsetMin =
            new Vector2(
                myRecTransfrom.offsetMin.x ,
                bottom.offsetMax.y - (myRecTransfrom.anchorMax.y - bottom.anchorMax.y) * canvasRect.sizeDelta.y);

        // Setting sizeDelta last shrinks the height about the pivot when it exceeds maxHeight.
        myRecTransfrom.sizeDelta =
            new Vector2(myRecTransfrom.sizeDelta.x, Mathf.Min(myRecTransfrom.sizeDelta.y,maxHeight));
    }

}
