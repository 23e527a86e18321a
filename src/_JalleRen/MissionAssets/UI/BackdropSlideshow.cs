/*
 * Cycles a backdrop through backdropImages by alternating two stacked images. After each
 * imageDuration wait, the image that is not being shown gets the next sprite, and the two canvas
 * groups are crossfaded over crossfadeDuration, shaped by fadeInOutCurve. displayingFirstImage
 * tracks which image was last assigned and flips on each cycle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BackdropSlideshow : MonoBehaviour
{
	[SerializeField] public Image currentImage;
	[SerializeField] public CanvasGroup currentImageCG;
	[Space(10f), SerializeField] public Image previousImage;
	[SerializeField] public CanvasGroup previousImageCG;
	[Space(10f), SerializeField] public float imageDuration;
	[SerializeField] public float crossfadeDuration;
	[SerializeField] public AnimationCurve fadeInOutCurve;
	[SerializeField] public Sprite[] backdropImages;

	public int currentImageIndex;
	public bool displayingFirstImage;

	public void Start()
	{
		currentImage.sprite = backdropImages[currentImageIndex];
		currentImageIndex = 1;

		displayingFirstImage = true;
		StartCoroutine(Slideshow());
	}

	public IEnumerator Slideshow()
	{
		while (true)
		{
			yield return new WaitForSeconds(imageDuration);

			// Wraps the index before use: with three sprites, index 3 becomes 0, so after the
			// first image the order is 1, 2, 0, 1.
			currentImageIndex = currentImageIndex % backdropImages.Length;
			if(displayingFirstImage == true)
			{
				previousImage.sprite = backdropImages[currentImageIndex];
				StartCoroutine(Fadeout(currentImageCG));
				StartCoroutine(Fadein(previousImageCG));
			} else
			{
				currentImage.sprite = backdropImages[currentImageIndex];
				StartCoroutine(Fadein(currentImageCG));
				StartCoroutine(Fadeout(previousImageCG));
			}
			currentImageIndex++;

			displayingFirstImage = !displayingFirstImage;
		}
	}

	/// <summary>
	/// Each frame sets alpha to the curve value mapped onto 0 to 1, measured on scaled time, until
	/// crossfadeDuration has passed; Fadein maps the curve onto 1 to 0.
	/// </summary>
	public IEnumerator Fadeout(CanvasGroup cg)
	{
		float startTime = Time.time;
		while(Time.time - startTime < crossfadeDuration)
		{
			cg.alpha = Mathf.Lerp(0f, 1f, fadeInOutCurve.Evaluate((Time.time - startTime) / crossfadeDuration));
			yield return null;
		}
	}

	public IEnumerator Fadein(CanvasGroup cg)
	{
		float startTime = Time.time;
		while (Time.time - startTime < crossfadeDuration)
		{
			cg.alpha = Mathf.Lerp(1f, 0f, fadeInOutCurve.Evaluate((Time.time - startTime) / crossfadeDuration));
			yield return null;
		}
	}
}
