/*
 * At Start, begins a free-tracing exercise with a cursive uppercase f curve and its fill texture,
 * and sends the background animator back when the path is finished.
 */
using UnityEngine;

public class TestFreeTracingDynmamic : MonoBehaviour
{
    void Start()
    {
        dynamic.StartDrawing(BezierPath.LoadCurve((Resources.Load("Patterns/Letters/f_upper_cursive") as TextAsset).text, 10), Resources.Load("AssetBundle/Letters/Images Tracing/Cursive/activity_trace_letter_cursive_fill_uppercase_f") as Texture2D);
        dynamic.onPathFinishCallback = () =>
        {
            bgAnim.GoBack();
        };
    }

    void Update()
    {

    }
    public DynamicFreeTracing dynamic;
    public TracingBackgroundAnimator bgAnim;
}
