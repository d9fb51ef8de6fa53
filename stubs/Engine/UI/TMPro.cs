// Stand-in for the TextMesh Pro package (TMPro): a text graphic whose textInfo (characters, links, per-character vertex
// colours and positions) is built from its rich text, as the package does when the mesh is generated; nothing is drawn.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object { }

    public enum TMP_VertexDataUpdateFlags { Vertices = 1, Colors32 = 16 }

    public struct TMP_CharacterInfo
    {
        public int materialReferenceIndex;
        public int vertexIndex;
        public bool isVisible;
        public float scale;
    }

    public struct TMP_MeshInfo
    {
        public Vector3[] vertices;
        public Color32[] colors32;
    }

    public struct TMP_LinkInfo
    {
        internal string linkID;

        public string GetLinkID() { return linkID; }
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0], colors32 = new Color32[0] } };
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        internal bool stale = true;
    }

    // The package's TMP_Text is abstract with a UI and a 3D subclass; the game names only TMP_Text, so it is concrete here.
    public class TMP_Text : MaskableGraphic
    {
        static readonly Regex Tag = new Regex("<(/?)([#a-zA-Z0-9]+)(?:=\"?([^\">]*)\"?)?>");

        readonly TMP_TextInfo info = new TMP_TextInfo();
        string content = "";
        Color current = Color.white;

        public string text { get => content; set { if (content == (value ?? "")) return; content = value ?? ""; info.stale = true; } }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float lineSpacing { get; set; }
        public override Color color { get => current; set { if (current == value) return; current = value; info.stale = true; } }

        // The mesh is regenerated before it is next read after the text or colour changed, as the package does on render.
        public TMP_TextInfo textInfo { get { if (info.stale) ForceMeshUpdate(); return info; } }

        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }

        public void ForceMeshUpdate()
        {
            info.stale = false;
            var chars = new List<TMP_CharacterInfo>();
            var colors = new List<Color32>();
            var links = new List<TMP_LinkInfo>();
            var colorStack = new Stack<Color32>();
            Color32 baseColor = current;
            Color32 vertexColor = baseColor;
            int at = 0;
            foreach (Match tag in Tag.Matches(content))
            {
                AddCharacters(content.Substring(at, tag.Index - at), vertexColor, chars, colors);
                at = tag.Index + tag.Length;
                bool closing = tag.Groups[1].Value == "/";
                string name = tag.Groups[2].Value;
                if (name == "link" && !closing) links.Add(new TMP_LinkInfo { linkID = tag.Groups[3].Value });
                else if (name.StartsWith("#") || name == "color")
                {
                    if (closing) vertexColor = colorStack.Count > 0 ? colorStack.Pop() : baseColor;
                    else
                    {
                        colorStack.Push(vertexColor);
                        vertexColor = ParseColor(name == "color" ? tag.Groups[3].Value : name, baseColor.a);
                    }
                }
            }
            AddCharacters(content.Substring(at), vertexColor, chars, colors);

            info.characterCount = chars.Count;
            info.characterInfo = chars.ToArray();
            info.meshInfo[0].colors32 = colors.ToArray();
            info.meshInfo[0].vertices = new Vector3[colors.Count];
            info.linkInfo = links.ToArray();
        }

        static void AddCharacters(string plain, Color32 vertexColor, List<TMP_CharacterInfo> chars, List<Color32> colors)
        {
            foreach (char c in plain)
            {
                chars.Add(new TMP_CharacterInfo { vertexIndex = colors.Count, isVisible = !char.IsWhiteSpace(c), scale = 1f });
                for (int v = 0; v < 4; v++) colors.Add(vertexColor);
            }
        }

        // "#RRGGBB" or "#RRGGBBAA"; a colour tag without alpha keeps the text's alpha.
        static Color32 ParseColor(string hex, byte alpha)
        {
            hex = hex.TrimStart('#');
            byte Part(int i) => byte.Parse(hex.Substring(i, 2), NumberStyles.HexNumber);
            if (hex.Length < 6) return new Color32(255, 255, 255, alpha);
            return new Color32(Part(0), Part(2), Part(4), hex.Length >= 8 ? (byte)Mathf.Min(Part(6), alpha) : alpha);
        }
    }

    public static class TMP_TextUtilities
    {
        // Text has no layout here, so no point is over a link.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) { return -1; }
    }
}
