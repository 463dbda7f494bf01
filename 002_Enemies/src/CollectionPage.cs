/*
 * Finds which child UICollectionsPanel sits furthest left or right in world X, gathering the
 * panels lazily on first use.
 */
using UnityEngine;

public class CollectionPage : MonoBehaviour 
{
	private UICollectionsPanel[] _panels;

	public UICollectionsPanel[] panels
	{
		get { return _panels; }
		private set { _panels = value; }
	}

	public void Init()
	{
		panels = GetComponentsInChildren<UICollectionsPanel>();
	}

	public UICollectionsPanel FindLeftmostPanel()
	{
		// Re-gathers panels when none are cached; if there are still no child panels, reading
		// panels[0] throws.
		if (panels == null || panels.Length <= 0) {
			Init();
		}

		float xPos;
		UICollectionsPanel lastPanel;

		xPos = panels[0].transform.position.x;
		lastPanel = panels[0];

		foreach (UICollectionsPanel thisPanel in panels)
		{
			// Strict comparison keeps the earlier panel in array order when two panels share the
			// same X.
			if (thisPanel.transform.position.x < xPos) {
				xPos = thisPanel.transform.position.x;
				lastPanel = thisPanel;
			}
		}

		return lastPanel;
	}

	public UICollectionsPanel FindRightmostPanel()
	{
		if (panels == null || panels.Length <= 0) {
			Init();
		}

		float xPos;
		UICollectionsPanel lastPanel;

		xPos = panels[0].transform.position.x;
		lastPanel = panels[0];

		foreach (UICollectionsPanel thisPanel in panels)
		{
			if (thisPanel.transform.position.x > xPos) {
				xPos = thisPanel.transform.position.x;
				lastPanel = thisPanel;
			}
		}

		return lastPanel;
	}
}
