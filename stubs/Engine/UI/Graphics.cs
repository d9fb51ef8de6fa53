// Stand-in for the engine's UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage, Text and its
// TextGenerator) and the Font asset: they hold what is set; nothing is drawn or laid out.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Font : Object
    {
        public Material material { get; set; }
    }

    public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4 }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        // Without its own material a graphic uses the engine's one shared default UI material.
        public Material material { get => own != null ? own : shared ??= new Material(); set => own = value; }
        public RectTransform rectTransform => transform as RectTransform;

        // Fades the rendered alpha only, not color, as in the engine; nothing is rendered here.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }

        static Material shared;
        Material own;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => activeSprite != null ? activeSprite : sprite; set => activeSprite = value; }
        public bool preserveAspect { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

        Sprite activeSprite;
        float fill = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    // Nothing is laid out, so no glyph quads are generated; a best-fit text is taken to fit at its largest size.
    public class TextGenerator
    {
        readonly Text owner;

        public TextGenerator(Text owner) { this.owner = owner; }

        public IList<UIVertex> verts => new UIVertex[0];
        public int vertexCount => 0;
        public int fontSizeUsedForBestFit => owner.resizeTextForBestFit ? owner.resizeTextMaxSize : owner.fontSize;
    }

    public class Text : MaskableGraphic
    {
        public string text { get => content; set => content = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public TextGenerator cachedTextGenerator => new TextGenerator(this);

        string content = "";
    }
}
