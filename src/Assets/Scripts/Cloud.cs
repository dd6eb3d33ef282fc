/*
 * Moves a cloud sprite each frame and animates its alpha and its uniform scale. A spawner calls
 * Active to set the speed and tint. FadeIn, FadeOut and FillOut only store a target and a
 * per-second rate, and Update advances each one by Time.deltaTime until it reaches its end and
 * clears its flag. FadeIn and FadeOut each cancel the other, while FillOut runs independently of
 * both.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
	private Transform	myTransform;
	public Vector3		moveDirection;
	private float		speed			=	0;
	private bool		isFadeIn		=	false;
	private bool		isFadeOut		=	false;
	private bool		isFillOut		=	false;
	[SerializeField]
	private SpriteRenderer	spriteRenderer;
	private float		alpha			=	0;
	private float		fadeInDuration	=	0;
	private float		fadeOutDuration	=	0;
	private float		fromSize;
	private float		toSize;

	private float		nowSize;
	private float		fillOutDuration;

	public void	Active(float _speed, Color color) {
		myTransform			=	transform;
		speed				=	_speed;
		if (spriteRenderer) {
			spriteRenderer.color		=	color;
		}
	}

	public void	FadeIn(float _fadeInDuration) {
		if (!spriteRenderer) {
			spriteRenderer		=	GetComponent<SpriteRenderer>();
		}
		gameObject.SetActive(true);
		alpha					=	0;
		// Stored as a rate in alpha per second: a 2-second fade gives 0.5, so alpha climbs from 0
		// to 1 in 2 seconds.
		fadeInDuration			=	1f / _fadeInDuration;
		isFadeIn				=	true;
		isFadeOut				=	false;
	}

	public void	FadeOut(float _fadeOutDuration) {
		if (!spriteRenderer) {
			spriteRenderer		=	GetComponent<SpriteRenderer>();
		}
		alpha					=	1f;
		fadeOutDuration			=	1f / _fadeOutDuration;
		isFadeIn				=	false;
		isFadeOut				=	true;
	}

	public void			FillOut(float _fromSize, float _toSize, float _fillOutDuration) {
		isFillOut			=	true;
		fromSize			=	_fromSize;
		nowSize				=	fromSize;
		toSize				=	_toSize;
		// Rate in scale units per second: growing from 1 to 3 over 2 seconds gives (1/2)*(3-1) = 1
		// per second.
		fillOutDuration		=	(1f / _fillOutDuration) * (_toSize - _fromSize);
	}

	/// <summary>
	/// Translate is given no Space, so moveDirection is read in the cloud's local axes and turns
	/// with its rotation.
	/// </summary>
	private void	Update() {
		// 移動
		transform.Translate(moveDirection * speed * Time.deltaTime);

		if (isFadeIn) {
			alpha						+=	Time.deltaTime * fadeInDuration;
			if (alpha >= 1f) {
				alpha					=	1f;
				isFadeIn				=	false;
			}
			spriteRenderer.color		=	new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
		}

		if (isFadeOut) {
			alpha						-=	Time.deltaTime * fadeOutDuration;
			if (alpha <= 0f) {
				alpha					=	0f;
				isFadeOut				=	false;
				// A finished fade-out deactivates the object, and FadeIn activates it again.
				gameObject.SetActive(false);
			}

			spriteRenderer.color		=	new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
		}

		if (isFillOut) {
			nowSize						+=	Time.deltaTime * fillOutDuration;

			if (nowSize >= toSize) {
				nowSize					=	toSize;
				isFillOut				=	false;
			}

			transform.localScale				=	Vector3.one * nowSize;
		}
	}

}
