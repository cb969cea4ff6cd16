/*
 * Rescales the object uniformly so its bounds width becomes XMaxSize percent of Screen.width. This
 * runs on Awake and, unless calulateStartOnly is set, on every FixedUpdate; with scaleDownOnly
 * set, narrower objects are left alone.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour
{
    public bool scaleDownOnly = false;
    public bool calulateStartOnly = false;
    public float XMaxSize = 10;

    void Awake()
    {
        Calculate();
    }

    void FixedUpdate()
    {
        if (!calulateStartOnly)
            Calculate();
    }

    public void Calculate()
    {
        Rect rect = PreviewScreenUtil.getObjectBounds(gameObject);
        float targetWidth = Screen.width / 100f * this.XMaxSize;
        if (rect.width < targetWidth && scaleDownOnly)
            return;
        float diff = targetWidth / rect.width;
        transform.localScale *= diff;
    }
}
