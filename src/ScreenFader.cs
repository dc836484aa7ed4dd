/*
 * Fades the attached Image toward opaque white. Once the delayed ShowLogo call clears up, it fades
 * the Image back out and loads nextLevelName when the Image is almost transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour {
	public string nextLevelName;
	private Image image;
	public float fadeSpeed = 1.5f;
	public float showLogoDelay = 5f;
	private Color32 transparentWhite = new Color32(0xFF, 0xFF, 0xFF, 0);	
	private Color32 opaqueWhite = new Color32(0xFF, 0xFF, 0xFF, 0xFF);	
	private bool up = true;

	// Use this for initialization
	void Awake() {
		image = GetComponent<Image>();
		image.color = transparentWhite;
		Invoke("ShowLogo", showLogoDelay);
	}

	void ShowLogo() {
		up = false;
	}
	
	void Update() {
		if (up) {
			image.color = Color32.Lerp(image.color, opaqueWhite, fadeSpeed * Time.time);
		} else {
			image.color = Color32.Lerp(image.color	, transparentWhite, fadeSpeed * Time.deltaTime);
			// Lerping by a per-frame fraction only approaches zero alpha, so a small threshold
			// ends the fade. If no scene name is set, the Image just stays faded out.
			if (image.color.a <= 0.01f && nextLevelName != null && !nextLevelName.Equals(string.Empty)) {
				Application.LoadLevel(nextLevelName);
			}
		}
	}
}
