using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UICollectionsPanel : MonoBehaviour
{
	public enum collectionPanelStates : byte
	{
		inactive = 0x0,
		opening = 0x1,
		opened = 0x2,
		closing = 0x3,
	}
	protected collectionPanelStates currentPanelState;
	
	//The window holding this panel
	SubCollectionsWindow parentWindow;
	public SpriteRenderer thumbSprite;
	public Transform art;
	//Localization key used to tap into the localization values.
	public string localizationKey = "$";
	//The asset that should be hook up to this button
	public string targetAsset = string.Empty;
	
	//This panel's index, useful when accessing a particular panel of the current set
	public int pageIndex;
	//Used to tell the page if the player has unlock this item
	public bool isAvailable;
	protected Vector3 desiredArtPosition = Vector3.zero;

	UIButton panelButton;

	//Desired scale of the panel
	public float desiredScale = 1.0f;
	public float maxScale = 1.0f;
	public float minScale = 0.8f;
	public float scaleSpeed = 0.5f;
	public float upwardsDisplacement = 0.1f;
	public float rightDisplacement = 0.1f;

	protected bool isHighlighted
	{
		get
		{
			// Counts as highlighted when selected or hovered. This is read every frame to drive
			// the grow animation.
			return 	panelButton.InState(ButtonStates.Selected) || panelButton.InMode(ButtonModes.Hover);
		}
	}
	
	protected virtual void Awake()
	{
		// The first child is taken as the art, so child order in the hierarchy matters.
		art = transform.GetChild(0);
		panelButton = GetComponent<UIButton>();
	}
	//Update the panel animation
	protected virtual void Update ()
	{
		ProcessAnimation();
	}

	protected virtual void ProcessAnimation()
	{
		// Lerp by a per-frame fraction gives an ease-out rather than a fixed speed. At scaleSpeed
		// 0.5 and 60 fps, each frame closes about 0.8% of the gap.
		float step = scaleSpeed * Time.deltaTime;

		// This is built from desiredScale before it is updated below, so the target used this
		// frame lags one frame behind a highlight change.
		Vector3 finalScale = Vector3.one * desiredScale;
		Vector3 finalIconPos = Vector3.zero;
		if(isHighlighted)
		{
			desiredScale = maxScale;
			desiredArtPosition = new Vector3(rightDisplacement,upwardsDisplacement,0);
		}
		else
		{
			desiredScale = minScale;
			desiredArtPosition = Vector3.zero;
		}
		
		// An exact float comparison. Lerp approaches the target without reaching it, so this
		// branch keeps running in practice.
		if(transform.localScale.x != desiredScale)
		{
			finalIconPos = Vector3.Lerp(art.localPosition, desiredArtPosition , step );
			finalScale = Vector3.Lerp(transform.localScale, finalScale, step );
			art.localPosition = finalIconPos;
			transform.localScale = finalScale;
		}
	}

	public virtual void Activate()
	{
	}
	
	public virtual void Deactivate()
	{
	}
	
	//Update the info on this specific item of the panel
	public void UpdatePanelInfo(string key)
	{
		if(isAvailable)
		{
			// The lowercase or uppercase prefix keeps available and locked items apart in the
			// element ID. Locked items also hide the localized name and grey out the thumbnail.
			panelButton.UpdateElementID("k" + key);
			targetAsset = key;
			localizationKey = "$" + key;
		}
		else
		{
			panelButton.UpdateElementID("K" + key);
			targetAsset = key;
			localizationKey = "$???";
			thumbSprite.color = Color.gray;
		}		
	}
}
