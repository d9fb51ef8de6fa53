/*
 * Adds a NightEmission to every mesh and skinned mesh renderer under this object and fills in its
 * per-material night colors. Each color comes from the material's _Color, with saturation raised
 * and value lowered. The main texture is also copied into the emission map so that emission
 * follows the texture. The color arrays are sized to each renderer's material count so that their
 * indexes match the materials.
 */
using UnityEngine;
using System.Linq;

public class GenericNightEmission : MonoBehaviour {

	private string[] SHADERS_ACCEPTED = new[] { "Standard", "Standard (Roughness setup)", "Standard (Specular setup)", "Standard Double Face" };

	private Color black = new Color(0, 0 , 0, 0);

	private MeshRenderer[] meshRenderers;
	private SkinnedMeshRenderer[] skinnedMeshRenderers;

	private float h, s, v;

	void Start () {

		meshRenderers = GetComponentsInChildren<MeshRenderer> ();

		skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

		for (int j = 0; j < meshRenderers.Length; j++) {
			
			// AddComponent runs the new component's Awake at once but its Start later, so filling
			// materialsEmissionColor right after still takes effect.
			NightEmission nightEmission = meshRenderers [j].gameObject.AddComponent<NightEmission>();

			nightEmission.materialsEmissionColor = new Color[meshRenderers [j].materials.Length];

			for (int i = 0; i < meshRenderers [j].materials.Length; i++) {

				// For mesh renderers only materials with a listed shader get a computed color; the
				// others keep the default all-zero Color.
				if (SHADERS_ACCEPTED.Contains (meshRenderers [j].materials [i].shader.name)) {

					nightEmission.materialsEmissionColor [i] = meshRenderers [j].materials [i].GetColor ("_Color");

					Color.RGBToHSV (nightEmission.materialsEmissionColor [i], out h, out s, out v);

					nightEmission.materialsEmissionColor [i] = Color.HSVToRGB (h, s * 1.75f, v / 1.5f);

				}

				// For mesh renderers the emission map is copied whenever a main texture exists,
				// whatever the shader.
				if (meshRenderers [j].materials [i].GetTexture ("_MainTex") != null) {
					meshRenderers [j].materials [i].SetTexture ("_EmissionMap", meshRenderers [j].materials [i].GetTexture ("_MainTex"));
				}
					

			}

		}

		if (skinnedMeshRenderers.Length != 0) {

			for (int j = 0; j < skinnedMeshRenderers.Length; j++) {

				NightEmission nightEmission = skinnedMeshRenderers [j].gameObject.AddComponent<NightEmission> ();
				// Skinned renderers are flagged so that NightEmission fetches a
				// SkinnedMeshRenderer instead of a MeshRenderer.
				nightEmission.rendererType = RendererType.SkinnedMeshRenderer;
				nightEmission.materialsEmissionColor = new Color[skinnedMeshRenderers [j].materials.Length];


				for (int i = 0; i < skinnedMeshRenderers [j].materials.Length; i++) {

					// Unlike the mesh case, every skinned material gets a computed color; the
					// shader list only limits the texture copy.
					nightEmission.materialsEmissionColor [i] = skinnedMeshRenderers [j].materials [i].GetColor ("_Color");

					Color.RGBToHSV (nightEmission.materialsEmissionColor [i], out h, out s, out v);

					nightEmission.materialsEmissionColor [i] = Color.HSVToRGB (h, s * 1.75f, v / 1.5f);

					if (skinnedMeshRenderers [j].materials [i].GetTexture ("_MainTex") != null &&
					    SHADERS_ACCEPTED.Contains (skinnedMeshRenderers [j].materials [i].shader.name)) {
						skinnedMeshRenderers [j].materials [i].SetTexture ("_EmissionMap", skinnedMeshRenderers [j].materials [i].GetTexture ("_MainTex"));

					}
				}

			}
		}

	}

	void OnDestroy(){

		if (skinnedMeshRenderers != null && skinnedMeshRenderers.Length != 0) {

			for (int j = 0; j < skinnedMeshRenderers.Length; j++) {

				for (int i = 0; i < skinnedMeshRenderers [j].materials.Length; i++) {
				}

			}
		}

	}
}
