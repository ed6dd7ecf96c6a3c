/*
 * Cycles an Image through a sprite array at a fixed rate, wrapping back to the first sprite after
 * the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityIndicatorUIBehavior: MonoBehaviour {

	public Sprite[] animationSprites;

	private int currentSprite;
	private float timeBetweenUpdates;

	// Use this for initialization
	void  Start () 
	{
		currentSprite = 0;
		timeBetweenUpdates = 0.0f;
	}

	// Update is called once per frame
	void  Update () 
	{
		timeBetweenUpdates += Time.deltaTime;

		// Advances at most one sprite per frame once 1/15 s has built up; leftover time is
		// discarded.
		if (timeBetweenUpdates >= 1 / 15.0f) 
		{
			timeBetweenUpdates = 0.0f;

			transform.GetComponent<Image>().sprite = animationSprites[currentSprite];

			currentSprite++;

			if (currentSprite >= animationSprites.Length) 
			{
				currentSprite = 0;
			}
		}	
	}
}
