/*
 * Checks that a ComicSequence moves the main camera along each panel's quadratic spline and that a
 * skip jumps ahead. PressAction, which the other test files also use, presses the keyboard key
 * bound to a named action.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ComicTests : EngineTest
	{
		/// <summary>Presses for one frame the keyboard key bound to a game action, then lets half a second pass.</summary>
		internal static void PressAction(string action)
		{
			// The binding's text is parsed as a KeyCode name; text that names no KeyCode member
			// makes Enum.Parse throw.
			Press((KeyCode)Enum.Parse(typeof(KeyCode), cInput.GetText(action, 2)));
			Loop.Run(29);
		}

		static QuadraticSpline Path(Vector3 start, Vector3 control, Vector3 end)
		{
			QuadraticSpline spline = new GameObject("Path").AddComponent<QuadraticSpline>();
			spline.splinePoints = new[] { new SplinePoint { startPoint = start, controlPoint = control, endPoint = end } };
			return spline;
		}

		[Fact]
		public void AComicSequenceSlidesTheCameraAlongEachPanelAndASkipPassesThePanelAfter()
		{
			MomoInput.InitDefaults();
			GameObject camera = new GameObject("Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			ComicSequence comic = new GameObject("Comic").AddComponent<ComicSequence>();
			comic._comicPanels = new[] {
				new ComicSequence.ComicPanel { cameraSpline = Path(Vector3.zero, new Vector3(1, 2, 0), new Vector3(2, 0, 0)), scrollSpeed = 1f },
				new ComicSequence.ComicPanel { cameraSpline = Path(new Vector3(10, 0, 0), new Vector3(10, 0, 0), new Vector3(12, 0, 0)), scrollSpeed = 1f },
				new ComicSequence.ComicPanel { cameraSpline = Path(new Vector3(20, 0, 0), new Vector3(21, 0, 0), new Vector3(22, 0, 0)), scrollSpeed = 1f },
			};
			Loop.Run(31);
			// After 31 frames at scroll speed 1 the camera sits at the first curve's midpoint. For
			// a quadratic Bezier with points (0,0), (1,2) and (2,0) at t = 0.5, x = 0.25·0 + 0.5·1
			// + 0.25·2 = 1 and y = 0.5·2 = 1.
			Assert.Equal(1f, camera.transform.position.x, 3);
			Assert.Equal(1f, camera.transform.position.y, 3);

			// A skip from the first panel lands on the third panel's span, x 20 to 22, so it
			// passes the panel after the current one; the sequence then needs 60 more frames to
			// finish.
			PressAction("Jump1");
			Assert.InRange(camera.transform.position.x, 20f, 22f);
			Assert.False(comic.isFinished);
			Loop.Run(60);
			Assert.True(comic.isFinished);
		}
	}
}
