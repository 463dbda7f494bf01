/*
 * A paged grid of collection panels. SetCollection stores the names, and PopulateCollectionWindow
 * then builds, only once, a master object holding one child per page. It creates a panel per name
 * and lays the panels out in rows. Pages sit side by side, deltaPage apart. Paging changes
 * desiredMasterPagePosition, and OnUpdate eases the master object toward it each frame, so
 * populating must happen before the first update. Available panels activate on release. Locked
 * ones play a sound on press.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubCollectionsWindow : UIWindow
{
	//-------     Class Variables    -------//
	
	public const float collectionSpace = 0.2f;
	
	protected MainMenu menu;
	
	private GameObject m_masterPage;
	protected UITextField m_collectionLabel;
	
	protected GameObject m_activeCollection;
	
	private int m_activeCollectionNumber;
	/// <summary>
	/// This is the index of the shown page. It is reset to 0 in OnAwake and OnClose.
	/// </summary>
	private int m_currentPageIdx = 0;
	
	public GameObject collectionsPanel;
	
	public float tabLeft = 0.25f;
	public float tabRight = 0.5f;
	public float tabUp = 1.2f;
	public float tabDown = 0.25f;
	
	public Vector3 desiredMasterPagePosition;
	
	protected bool m_initialSelect;
	public static bool inTutorial;
	public GameCollection masterCollection;
	
	protected string[] collections = new string[0];
	public string[] collectionsInDataFiles = new string[0];
	
	protected List<GameObject> collectionObjs = new List<GameObject>();	
	protected List<GameObject> pageObjs = new List<GameObject>();
	protected List<CollectionPage> pages = new List<CollectionPage>();
	
	protected bool isFirst = true;
	
	public int collectionsPerPage = 4;
	public int collectionRows = 3;
	
	protected bool tutorialDone = true;
	
	/// <summary>
	/// This is null when the active button has no UICollectionsPanel, such as the Back button.
	/// </summary>
	protected UICollectionsPanel activePanel { get { return activeButton.gameObject.GetComponent<UICollectionsPanel>(); } }
	
	protected GameObject activePage { get { return pageObjs[m_currentPageIdx]; } }
	
	/// <summary>
	/// For example, the defaults give 4 * 3 = 12 panels per page.
	/// </summary>
	public int maxPerPage { get { return collectionsPerPage*collectionRows; } }
	
	/// <summary>
	/// This is one page's width. For example, panels 2 wide with the default 4 per page give (2 +
	/// 0.4) * 4 + 0.5 = 10.1.
	/// </summary>
	public float deltaPage { get { return (collectionsPanel.GetComponent<UIButton>().width+0.4f)*collectionsPerPage + tabRight; } }
	
	//-------     Monobehavior Functions    -------//

	protected override void OnAwake ()
	{
		base.OnAwake ();
		
		masterCollection = Resources.Load<GameCollection>("Collections/MasterCollections");
				
		m_collectionLabel = base.GetValue("CollectionLabel") as UITextField;
		
		m_activeCollection = null;
		m_currentPageIdx = 0;
	}
	
	public override void OnOpen ()
	{
		base.OnOpen ();
		if(menu == null) menu = GameUI.instance as MainMenu;
		
		// On a first open outside the tutorial, the track is switched unless the current music's
		// name already contains "M02". GetMusic must return a track here.
		if(isFirst && !MusicPlayer.GetMusic().name.Contains("M02") && !inTutorial)
			MusicPlayer.PlayMusic((GameObject)Resources.Load("Collections/Music/M02"), 1f);
		
		AddButtonListener( "BackButton", Cancel, HitPhase.up );
		
		((base.GetButton("BackButton") as IButton)).map.BtnLeft = null;
		((base.GetButton("BackButton") as IButton)).map.BtnRight = null;
	}
	
	protected override void OnSetActiveButton(IButton button)
	{
		// Selecting a panel shows its key as the label and slides to its page. Any other button
		// rebuilds the map and shows "$MenuBack".
		if( button.gameObject.GetComponent<UICollectionsPanel>() )
		{
			UICollectionsPanel panel = button.gameObject.GetComponent<UICollectionsPanel>();
			string title = panel.localizationKey;
			SetText( title );
			SetPage( panel.pageIndex );
		}
		else
		{
			BuildButtonMap();
			((base.GetButton("BackButton") as IButton)).map.BtnLeft = null;
			((base.GetButton("BackButton") as IButton)).map.BtnRight = null;
			SetText("$MenuBack");
		}
	}
	
	public override void PostOpen()
	{	
		// Only the first open after Cancel builds the map and selects a tile.
		if(isFirst)
		{
			BuildPageMap();
			m_initialSelect=true;
			isFirst=false;
		}
	}
	
	protected override void OnUpdate ()
	{
		base.OnUpdate();
		
		if(cInput.GetButtonDown("Pose1") || cInput.GetButtonDown("Pose2"))
		{
			PageLeft();
		}
		else if(cInput.GetButtonDown("Token1") || cInput.GetButtonDown("Token2"))
		{	
			PageRight();
		}
		
		// Each frame covers 18% of the remaining distance. A 10-unit gap becomes 8.2, then about
		// 6.72.
		m_masterPage.transform.position = Vector3.Lerp(m_masterPage.transform.position, desiredMasterPagePosition, 0.18f);
	}
	
	/// <summary>
	/// Runs only once; later calls return while any panels exist. Pages are (Length-1)/maxPerPage + 1
	/// using integer division, so 12 items at 12 per page give 1 page and 13 give 2; no items still give 1.
	/// </summary>
	public void PopulateCollectionWindow()
	{
		if(collectionObjs.Count > 0)
		{
			return;
		}
		
		m_masterPage = new GameObject();
		m_masterPage.name = "Page Master";
		m_masterPage.transform.parent = transform;
		
		int pages = Mathf.FloorToInt((collections.Length-1) / maxPerPage)+1;
		
		for(int i = 0; i < pages; i++)
		{
			GameObject pageObj = new GameObject();
			pageObj.transform.parent = m_masterPage.transform;
			pageObj.name = "Collection Page";
			CollectionPage collectionPage = pageObj.AddComponent<CollectionPage>();
			this.pages.Add(collectionPage);
			pageObjs.Add(pageObj);
		}
		
		int currentPageCount = 0;
		
		for(int i = 0; i < collections.Length; i++)
		{
			// Integer division assigns pages. With 12 per page, items 0 to 11 go on page 0 and
			// item 12 starts page 1.
			currentPageCount = Mathf.FloorToInt(i / maxPerPage);
			if(i > collections.Length-1)
			{
				break;
			}
			GameObject panel = BuildCollectionsPanel(collections[i]);
			panel.transform.parent = pageObjs[currentPageCount].transform;
			panel.GetComponent<UICollectionsPanel>().pageIndex = currentPageCount;
		}
		
		// Panels are placed first. Moving the pages afterwards carries their child panels along.
		UpdatePanelPositions();
		UpdatePagePositions();
	}
	
	protected void UpdatePanelPositions()
	{
		float x, y, z, top, left, right, bot;
		float widthPerButton = collectionsPanel.GetComponent<UIButton>().width;
		float heightPerButton = collectionsPanel.GetComponent<UIButton>().height;
		
		// The camera's visible edges are pulled inward by the tab margins.
		GetCameraBounds(out top, out bot, out left, out right);
		
		left += tabLeft;
		top -= tabUp;
		bot += tabDown;
		right -= tabRight;
		
		int yCount = collectionsPerPage;
		int yMax = collectionRows-1;
		
		// With a non-positive count, the number of panels per row comes from the inner width. For
		// example, a width of 14 with panels 2 wide gives (14 - 1.4) / 2.2, which truncates to 5.
		if(collectionsPerPage <= 0)
		{
			yCount = (int)( ((right-left)-0.4f-1f)/(collectionSpace+widthPerButton) );
		}
		
		if(collectionRows > 0)
			yMax = collectionRows-1;
		else
			yMax = 0;
		
		x = (left+(widthPerButton/2)+collectionSpace+1);
		y = (top-(heightPerButton/2)-collectionSpace);
		z = 1005f;
		Vector3 worldPosition = new Vector3(x,y,z);
		
		// indexPos counts slots from 1. With 4 per row and yMax 2, slots 4 and 8 start a new row
		// 2.5 lower. Slot 12 then gives 12 / 4 = 3 > 2, so y returns to the top and the next panel
		// starts a page layout over again.
		int indexPos = 1;
		foreach(GameObject button in collectionObjs)
		{
			button.transform.position = worldPosition;
			worldPosition.x = worldPosition.x + ((widthPerButton)+collectionSpace );
			if(indexPos % yCount == 0 && indexPos != 0)
			{
				worldPosition.y = worldPosition.y-2.5f;
				worldPosition.x = x;
			}
			if(indexPos / yCount > yMax)
			{
				worldPosition.y = y;
				indexPos = 0;
			}
			
				indexPos += 1;
		}
	}
	
	protected void UpdatePagePositions()
	{
		int pageCount = 0;
		foreach(GameObject page in pageObjs)
		{
			// Page k moves right by deltaPage times k, and Init runs on each page after its panels
			// are in place.
			page.transform.position = page.transform.position + new Vector3(deltaPage*pageCount, 0f, 0f);
			page.GetComponent<CollectionPage>().Init();
			pageCount += 1;
		}
		
		// Setting the target to the current position means no slide starts.
		desiredMasterPagePosition = m_masterPage.transform.position;
	}
	
	public void GetCameraBounds(out float top, out float bottom, out float left, out float right)
	{
		Camera cam = GameUI.display;
        Vector3 camPos = cam.transform.position;
		float ySize = cam.orthographicSize;
		float xSize = cam.orthographicSize*cam.aspect;
		
		bottom = camPos.y - ySize;
		top = camPos.y + ySize;
		left = camPos.x - xSize;
        right = camPos.x + xSize;
	}
	
	public void SetText(string text)
	{
		m_collectionLabel.localizationKey = text;
		m_collectionLabel.Refresh();
	}
	
	public virtual GameObject BuildCollectionsPanel( string coll)
	{
		
		// The panel spawns far off screen until UpdatePanelPositions places it.
		Vector3 backPos = Vector3.one * 1000f;
		
		GameObject button = (GameObject)Instantiate(collectionsPanel, backPos, Quaternion.identity);
		UICollectionsPanel panel = button.GetComponent<UICollectionsPanel>();
		button.transform.parent = gameObject.transform;
			
		collectionObjs.Add(button);
		// A panel becomes available only if its name appears in collectionsInDataFiles. Otherwise
		// it keeps the prefab's value.
		if(collectionsInDataFiles != null)
		{
			for(int j = 0; j < collectionsInDataFiles.Length; j++)
			{
				if(collectionsInDataFiles[j] == coll)
				{
					panel.isAvailable = true;
					break;
				}
			}
		}
		panel.UpdatePanelInfo( coll );
		
		Sprite thumb = GetCollectionThumb(coll, panel.isAvailable);
		panel.thumbSprite.sprite = thumb;
		
		AddButtonListenerObject( "k" + coll, button.GetComponent<UIButton>() );
		// Available panels need tutorialDone too, and activate on release. All others get the fail
		// handler on press.
		if(panel.isAvailable && tutorialDone)
		{
			AddButtonListener( "k" + coll, ()=>{ActivatePanel(panel.targetAsset, button);} , HitPhase.up );
		}
		else
		{
			AddButtonListener( "k" + coll, ()=>{FailActivatePanel(button);} , HitPhase.down );
			if(panel as UIMusicCollectionsPanel)
				(panel as UIMusicCollectionsPanel).lockedTab.SetActive(false);
		}
		
		return panel.gameObject;
	}
	
	/// <summary>
	/// Load Thumbnail for Collection
	/// </summary>
	/// <returns>The collection thumb.</returns>
	/// <param name="inCollection">Collection Asset Name</param>
	protected virtual Sprite GetCollectionThumb(string inCollection, bool isAvailable)
	{
		Sprite thumb;
		string thumbPath = "Collections/";
		
		// The first letter picks the folder. For example, a name starting with "m" loads
		// Collections/music_thumbs/ followed by that name, or Unknown if the panel is locked.
		// Other letters use no subfolder.
		if(inCollection.StartsWith("C") || inCollection.StartsWith("c"))
		{
			thumbPath += "artwork_thumbs/";
		}
		else if(inCollection.StartsWith("M") || inCollection.StartsWith("m"))
		{
			thumbPath += "music_thumbs/";
		}
		else if(inCollection.StartsWith("n") || inCollection.StartsWith("N"))
		{
			thumbPath += "special_thumbs/";
		}
		
		if(isAvailable)
		{
			thumbPath += inCollection;
		}
		else
		{
			thumbPath += "Unknown";
		}
		
		thumb = Resources.Load<Sprite>(thumbPath);
		
		return thumb;
	}
	
	public virtual void FailActivatePanel(GameObject inPanel)
	{
		SoundPlayer.PlaySound( "momo_cant_transform" );
		SetActiveButton( inPanel.GetComponent<UIButton>() );
	}
	
	public virtual void ActivatePanel(string asset, GameObject inPanel)
	{
		if(!CheckOpen())
			return;
		
		// Only one panel stays active, because the previous one is deactivated first.
		if(m_activeCollection)
		{
			m_activeCollection.GetComponent<UICollectionsPanel>().Deactivate();	
		}
		m_activeCollection = inPanel;
		inPanel.GetComponent<UICollectionsPanel>().Activate();
		SetActiveButton( inPanel.GetComponent<UIButton>() );
	}
	
	public bool SetCollection(List<string> cInput)
	{
		// An empty list is rejected and the previous names are kept.
		if(cInput.Count == 0)
			return false;
		
		collections = cInput.ToArray();
		return true;
	}
	
	protected void PageLeft(bool build = true)
	{
		if(m_currentPageIdx > 0)
		{
			m_currentPageIdx -= 1;
			activeButton.SetState(ButtonStates.Normal);
			activeButton.SetMode(ButtonModes.Up);
			// The target moves right by one page width so the left page comes into view. The
			// rightmost tile of that page is then selected.
			desiredMasterPagePosition += new Vector3(deltaPage, 0f, 0f);
			if(build)
				BuildPageMap(-1);
		}
	}
	
	protected void PageRight(bool build = true)
	{
		// Paging right stops at the last page.
		if(m_currentPageIdx < (pageObjs.ToArray()).Length-1)
		{
			m_currentPageIdx += 1;
			
			activeButton.SetState(ButtonStates.Normal);
			activeButton.SetMode(ButtonModes.Up);
			desiredMasterPagePosition -= new Vector3(deltaPage, 0f, 0f);
			if(build)
				BuildPageMap(1);
		}
	}
	
	protected void AutoPage()
	{
		if(activePanel != null)
		{
			if(activePanel.pageIndex != m_currentPageIdx)
			{
				SetPage( activePanel.pageIndex );
			}
		}
	}
	
	private UICollectionsPanel GetRightmostTile()
	{
		return pages[m_currentPageIdx].FindRightmostPanel();
	}
	
	private UICollectionsPanel GetLeftmostTile()
	{
		return pages[m_currentPageIdx].FindLeftmostPanel();
	}
	
	public override void OnClose ()
	{
		// The page index is reset before the base close runs, so the next open starts on page 0.
		m_currentPageIdx = 0;
		base.OnClose ();
		
		RemoveButtonListener("BackButton", Cancel, HitPhase.up);
	}
	
	public override void Cancel ()
	{
		if(!CheckOpen())
			return;
		
		activeButton.SetState(ButtonStates.Normal);
		activeButton.SetMode(ButtonModes.Up);
		
		// Setting this makes the next PostOpen rebuild the map.
		isFirst = true;
		CloseWindow();
		menu.activeWindow = menu.collectionsWindow;
		menu.OpenWindow("CollectionsWindow");
	}
	
	protected void BuildPageMap(int change = 0)
	{
		IButton button = activeButton;
		
		BuildButtonMap();
		((base.GetButton("BackButton") as IButton)).map.BtnLeft = null;
		((base.GetButton("BackButton") as IButton)).map.BtnRight = null;
		
		if( change == 0 )
		{
			// A change of 0 selects the page's first child, so the page must hold at least one
			// panel.
			button = pageObjs[m_currentPageIdx].transform.GetChild(0).gameObject.GetComponent<UIButton>();
		}
		else if( change < 0 )
		{
			button = GetRightmostTile().GetComponent<UIButton>();
		}
		else if( change > 0 )
		{
			button = GetLeftmostTile().GetComponent<UIButton>();
		}
		
		SetActiveButton( button );
	}
	
	protected void SetPage( int page )
	{
		m_currentPageIdx = page;
		// This sets an absolute x of -deltaPage times page, with y and z at zero. For example,
		// page 2 at a width of 10.1 gives -20.2.
		desiredMasterPagePosition = new Vector3(deltaPage*-m_currentPageIdx, 0f, 0f);
	}

	public static bool musicOpen;
	public bool optionWindow;
	protected bool checkAvailability = true;
	/// <summary>
	/// This registers the button in the window's map under the key that BuildCollectionsPanel's
	/// listeners use.
	/// </summary>
	protected void AddButtonListenerObject(string key, UIButton button) { buttonMap.Add(key, button); }
}
