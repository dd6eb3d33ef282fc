/*
 * Makes a scene item spin each frame, bob up and down through a position tween, or both, as the
 * serialized effect selects. Start launches the tween once for the two float modes. Update applies
 * rotation only while visible is true. Play and Stop switch this component and the tween together,
 * so Update and the bobbing halt or resume as one.
 */
using UnityEngine;

public class GameItemEffect : MonoBehaviour
{

	enum Effect
	{
		Rotate,
		Float,
		RotateAndFloat
	}

	
	
	private Transform myTransform;
	[SerializeField]private Effect effect;
	[SerializeField]private float minFloatHeight;
	[SerializeField]private Vector3 rotation = Vector3.up;
	[SerializeField]private float rotateSpeed = 1;
	[SerializeField]private float maxFloatHeight = 1;
	[SerializeField]private float floatSpeed = 1;
	private float nowFloatHeight;
	private int floatState;
	[SerializeField] private TweenPosition tweenPosition;

	private bool visible;

	void Start()
	{
		myTransform = transform;
		nowFloatHeight = myTransform.localPosition.y;
		switch (effect)
		{
			case Effect.Rotate:
				break;
			case Effect.Float:
				Float();
				break;
			case Effect.RotateAndFloat:
				Float();
				break;
		}
	}
	
	void Update ()
	{
		if (visible)
		{
			switch (effect)
			{
				case Effect.Rotate:
					Rotate();
					break;
				case Effect.Float:
					break;
				case Effect.RotateAndFloat:
					Rotate();
					break;
			}
		}
	
	}

	public void Play()
	{
		this.enabled = true;
		if (tweenPosition)tweenPosition.enabled = true;
	}

	public void Stop()
	{
		this.enabled = false;
		if (tweenPosition)tweenPosition.enabled = false;
	}

	
	void Rotate()
	{
		// Scales the Euler step by frame time. With the default axis up and rotateSpeed 1, the
		// item turns 1 degree per second about y; with rotateSpeed 90, a quarter turn per second.
		myTransform.Rotate(rotation * Time.deltaTime * rotateSpeed);
	}

	public void Float()
	{
		// floatState flips on every call, so successive calls alternate between rising from local
		// offset 0 to 0.3 and sinking back.
		if (floatState == 0)
		{
			FloatUp();
		}
		else
		{
			FloatDown();
		}
	}

	void FloatUp()
	{
		floatState = 1;
		tweenPosition.from = new Vector3(0,0,0);
		tweenPosition.to = new Vector3(0,0.3f,0);
		tweenPosition.ResetToBeginning();
		tweenPosition.Play();
	}

	void FloatDown()
	{
		floatState = 0;
		tweenPosition.from = new Vector3(0,0.3f,0);
		tweenPosition.to = new Vector3(0,0,0);
		tweenPosition.ResetToBeginning();
		tweenPosition.Play();
	}
}
