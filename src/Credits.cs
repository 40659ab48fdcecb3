/*
 * Runs a credits slideshow: each image shows while a white overlay fades in over fadeTime frames,
 * then its matching text image appears, and after frameBetweenImages more frames the next image
 * loads and the fade starts again. On the last image the overlay is hidden, perfectEnding can swap
 * in a different texture, and any gamepad button then loads the title scene. Start caches the
 * three materials and arms the first fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour {

	static string maintexstring = "_MainTex";

	public int frameBetweenImages;
	public Texture2D[] creditImages;
	public Texture2D[] creditImagesText;

	public Texture2D perfectEndingTexture;

	public static bool perfectEnding;


	private int frameIndex;

	private int frameCounter;

	public int fadeTime;

	private int fadeCounter;

	private Material mat;
	private Material overlayMat;
	private Material textMat;

	public Renderer overlayRenderer;
	public Renderer textRenderer;
	public AudioSource music;

	// Use this for initialization
	void Start () {
		mat = GetComponent<Renderer>().material;

		mat.SetTexture (maintexstring, creditImages [0]);

		overlayMat = overlayRenderer.material;
		textMat = textRenderer.material;

		fadeCounter = fadeTime;
		textRenderer.enabled = false;
		overlayMat.color = new Color (1f, 1f, 1f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		if (fadeCounter > 0) {
			// Fade progress from 0 to nearly 1: with fadeTime 60, a counter of 60 gives 0 and 15
			// gives 0.75. Scaling by 3/4 keeps the overlay alpha below 0.75.
			float opacity = 1f-((float)fadeCounter / (float)fadeTime);
			overlayMat.color = new Color (1f, 1f, 1f, opacity*3f/4f);

			fadeCounter--;

			if (fadeCounter == 0) {
				// Text shows only once the fade ends. The last image is faded too, so
				// creditImagesText needs as many entries as creditImages.
				textMat.SetTexture (maintexstring, creditImagesText [frameIndex]);

				textRenderer.enabled = true;
			}
		}
		else if (frameIndex == creditImages.Length-1) {
			if (GamePadScript.instance.anyButton ()) {
				SceneManager.LoadScene ("TitleScene");
			}
		}
		else if (++frameCounter == frameBetweenImages) {
			frameCounter = 0;
			frameIndex++;


			mat.SetTexture (maintexstring, creditImages [frameIndex]);

			if (frameIndex == creditImages.Length-1) {
				if (perfectEnding) {
					mat.SetTexture (maintexstring, perfectEndingTexture);
				}

				overlayRenderer.enabled = false;
			}
			fadeCounter = fadeTime;

			textRenderer.enabled = false;

			overlayMat.color = new Color (1f, 1f, 1f, 0f);
		}

	}
}
