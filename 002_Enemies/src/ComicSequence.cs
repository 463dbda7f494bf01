/*
 * Moves the main camera along each panel's spline in turn and sets isFinished after the last
 * panel. Kick or jump presses end a panel early.
 */
using UnityEngine;
using System.Collections;

public class ComicSequence : MonoBehaviour
{
	public ComicPanel[] _comicPanels;
	
	public bool isFinished = false;
	private Transform mainCamTransform;

	// Use this for initialization
	void Start()
	{
		mainCamTransform = Camera.main.transform;
		
		StartCoroutine(SlideAlongComics());
	}
	
	IEnumerator SlideAlongComics()
	{
		int i;
		for(i = 0; i < _comicPanels.Length; i++)
		{
			float t;
			t = 0f;
			do
			{
				if(cInput.GetButtonDown("Kick1") || cInput.GetButtonDown("Jump1") || cInput.GetButtonDown("Jump2"))
				{
					// A press on an even-indexed panel also skips the odd panel after it, so a
					// press on panel 0 resumes at panel 2, and a press on panel 1 also resumes at
					// panel 2.
					if(i % 2 == 0)
						i++;
					
					yield return null;
					break;
				}
				
				mainCamTransform.position = _comicPanels[i].cameraSpline.Evaluate(t);
				
				// With scrollSpeed 0.5 and 5 spline points, t gains 0.1 per second, so the panel
				// takes ten seconds.
				t+= Time.deltaTime * (_comicPanels[i].scrollSpeed / _comicPanels[i].numPoints);
				
				yield return null;
			}
			while(t < 1f);	
		}
		
		isFinished = true;
		
		yield break;
	}
		
	
	[System.Serializable]
	public class ComicPanel
	{
		public QuadraticSpline cameraSpline;
		public float scrollSpeed = 0.5f;
		
		public int numPoints
		{
			get
			{
				return cameraSpline.splinePoints.Length;
			}
		}
	}
}
