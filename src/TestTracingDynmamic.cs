/*
 * At Start, begins a tracing exercise from a cursive curve resource and a tracing texture, and
 * sends the background animator back when the path is finished.
 */
using UnityEngine;

public class TestTracingDynmamic : MonoBehaviour
{
    void Start()
    {
        dynamic.StartDrawing(BezierPath.LoadCurve((Resources.Load("Patterns/Letters/a_upper_cursive") as TextAsset).text, 10), Resources.Load("AssetBundle/Letters/Images Tracing/Lower/activity_kin_template_letter_lowercase_a") as Texture2D);
        dynamic.onPathFinishCallback = () =>
        {
            bgAnim.GoBack();
        };
    }

    void Update()
    {

    }
    public DynamicTracing dynamic;
    public TracingBackgroundAnimator bgAnim;
}
