/*
 * Shows a run of full-screen comic pages, one at a time, for the level named by
 * GameInfo.GetNextLevel. GetComic and GetMusic map that name to a page list and a music prefab
 * path, and each records an entry in GameCollection as it does so. Advance and Retreat shift the
 * page index and a horizontal offset. LoadComic then builds a textured plane for the new page and
 * starts a coroutine that eases this object toward it. While the object moves, locked blocks
 * further paging; when it arrives, the page left behind has its mesh, material, texture and object
 * freed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComicSpawner : MonoBehaviour {

	/// <summary>
	/// -1 means no page is shown yet, so the first Advance moves to index 0.
	/// </summary>
	private int currentComic = -1;
    /// <summary>
    /// Page names are resolved under the current language folder through NextPath.
    /// </summary>
    private readonly string[] FRUIT_COMIC = { "comic2-1", "comic2-2", "comic2-3", "comic2-4" };
    private readonly string[] ASHIURA_COMIC = { "comic3-1", "comic3-2", "comic3-3", "comic3-4" };
    private readonly string[] KAZAN_COMIC = { "comic4-1", "comic4-2", "comic4-3", "comic4-4" };
    private readonly string[] DARUMA_COMIC = { "comic5-1", "comic5-2", "comic5-3", "comic5-4" };
    private readonly string[] AMAZONA_COMIC = { "comic6-1", "comic6-2", "comic6-3", "comic6-4" };
    private readonly string[] HEAD_OF_THE_CLASS_COMIC = { "comic7-1", "comic7-2", "comic7-3", "comic7-4", "comic7-5" };
    private readonly string[] TRUE_AMAZONA_COMIC = { "comic8-1", "comic8-2", "comic8-3", "comic8-4" };
    /// <summary>
    /// Next-level names used as keys; the same key order selects both the music and the page list.
    /// </summary>
    private const string CO_PATH = "1-1";
    private const string FO_PATH = "2-1";
    private const string AS_PATH = "3-1";
    private const string KA_PATH = "4-1";
    private const string DA_PATH = "4-3";
    private const string AMA_PATH = "5-2";
    private const string CR_PATH = "Credits";
    private const string MUSIC_2 = "Prefabs/Music/Comic2";
    private const string MUSIC_3 = "Prefabs/Music/Comic3";
    private const string MUSIC_4 = "Prefabs/Music/Comic4";
    private const string MUSIC_5 = "Prefabs/Music/Comic5";
    private const string MUSIC_6 = "Prefabs/Music/Comic6";
    private const string MUSIC_7 = "Prefabs/Music/Comic7";
    private const string BUSIC_8 = "Prefabs/Music/Comic8";
	/// <summary>
	/// progress grows by deltaTime * 2.5 per frame, so a slide takes about 0.4 seconds.
	/// </summary>
	private const float STEP = 2.5f;
	private GameObject previousWrapper;
	private GameObject currentWrapper;
	/// <summary>
	/// Stays 0 until the first page loads, so the first Advance adds 0 to offset.x and page 0 sits
	/// at x = 0. With orthographicSize 5 and a 16:9 camera it becomes 10 * 1.78 ≈ 17.8, and each
	/// later page sits one such width further along.
	/// </summary>
	private float ScreenWidth;
    /// <summary>
    /// True while InterpolateToNew runs; Advance, Retreat and FinalComic all read it.
    /// </summary>
    private bool locked = false;
    private string LanguageDirectory { get { return "Comics/" + Localizer.GetCurrentLanguageName();}}
    private string _currentPath;
    private string currentPath { get { return _currentPath;}
        set { _currentPath = value; }}
    /// <summary>
    /// 0 when GetComic returns null; each read calls GetComic, so it also calls
    /// GameCollection.AddCollection again.
    /// </summary>
    private int NumComics {
        get
        {
            int count = 0;
            var unparsedComic = GetComic();
            if (unparsedComic != null) {
                count = unparsedComic.Length;
            }
            return count;
        }
    }
    /// <summary>
    /// For example, index 0 of FRUIT_COMIC gives "Comics/&lt;language&gt;/comic2-1".
    /// </summary>
    private string NextPath { get { return LanguageDirectory + "/" + GetComic().GetValue(currentComic); } }
	private AnimationCurve curve = AnimationCurve.EaseInOut (0, 0, 1, 1);
	private Vector3 offset = Vector3.zero;
    private static Dictionary<string, int> sMusicMap;
    private static Dictionary<string, int> sComicMap;
    /// <summary>
    /// True when there is no page list, or when the current page is the last one and no slide is
    /// running; with 4 pages and currentComic 3, 4 &lt;= 3 + 1 holds.
    /// </summary>
    public bool FinalComic
    {
        get
        {
            var comic = GetComic();
            return (comic == null || (comic.Length <= currentComic + 1 && !locked));
        }
    }

    /// <summary>
    /// Music is loaded whenever Start runs, but only handed to MusicPlayer when ShouldKeepMusic is
    /// false.
    /// </summary>
    protected virtual void Start () {
		GameObject music = Resources.Load(GetMusic(), typeof(GameObject)) as GameObject;
        if(!ShouldKeepMusic())
            MusicPlayer.PlayMusic(music, 2);
	}

    /// <summary>
    /// Compares the next level name against four fixed names.
    /// </summary>
    protected bool ShouldKeepMusic() {
        string nextLevel = GameInfo.GetNextLevel();
        return (nextLevel == "Amazona" || nextLevel == "Daruma" || nextLevel == "RoboAmazona" || nextLevel == "TrueAmazona");
    }

    /// <summary>
    /// Returns null when the next level is null or has no entry in the map; the map is built once
    /// and shared by all instances.
    /// </summary>
    public virtual string GetMusic()
    {
        var nextLevel = GameInfo.GetNextLevel();
        if (nextLevel != null)
        {
            if (sMusicMap == null)
                sMusicMap = new Dictionary<string, int>(7)
                    {
                        { CO_PATH, 0 },
                        { FO_PATH, 1 },
                        { AS_PATH, 2 },
                        { KA_PATH, 3 },
                        { DA_PATH, 4 },
                        { AMA_PATH, 5 },
                        { CR_PATH, 6 }
                    };
            int music;
            // A missing key becomes -1, which matches no case and reaches the final return null.
            switch (sMusicMap.TryGetValue(nextLevel, out music) ? music : -1)
            {
                case 0:
                    GameCollection.AddCollection(GameCollection.CollectionType.Music,
                        "M22");
                    return MUSIC_2;
                case 1:
                    GameCollection.AddCollection(GameCollection.CollectionType.Music,
                        "M23");
                    return MUSIC_3;
                case 2:
                    GameCollection.AddCollection(GameCollection.CollectionType.Music,
                        "M24");
                    return MUSIC_4;
                case 3:
                    GameCollection.AddCollection(GameCollection.CollectionType.Music,
                        "M25");
                    return MUSIC_5;
                case 4:
                    GameCollection.AddCollection(GameCollection.CollectionType.Music,
                        "M26");
                    return MUSIC_6;
                case 5:
                    GameCollection.AddCollection(GameCollection.CollectionType.Music,
                        "M27");
                    return MUSIC_7;
                case 6:
                    GameCollection.AddCollection(GameCollection.CollectionType.Music,
                        "M28");
                    return BUSIC_8;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when GameInfo.ShoudLoadComic is false, which makes NumComics 0 and FinalComic
    /// true.
    /// </summary>
    public virtual string[] GetComic()
    {
        if(!GameInfo.ShoudLoadComic())
            return null;
        var nextLevel = GameInfo.GetNextLevel();
        if (nextLevel != null)
        {
            if (sComicMap == null)
                sComicMap = new Dictionary<string, int>(7)
                    {
                        { CO_PATH, 0 },
                        { FO_PATH, 1 },
                        { AS_PATH, 2 },
                        { KA_PATH, 3 },
                        { DA_PATH, 4 },
                        { AMA_PATH, 5 },
                        { CR_PATH, 6 }
                    };
            int comic;
            switch (sComicMap.TryGetValue(nextLevel, out comic) ? comic : -1)
            {
                case 0:
                    GameCollection.AddCollection(GameCollection.CollectionType.Art, "C22_COMIC002");
                    return FRUIT_COMIC;
                case 1:
                    GameCollection.AddCollection(GameCollection.CollectionType.Art, "C23_COMIC003");
                    return ASHIURA_COMIC;
                case 2:
                    GameCollection.AddCollection(GameCollection.CollectionType.Art, "C24_COMIC004");
                    return KAZAN_COMIC;
                case 3:
                    GameCollection.AddCollection(GameCollection.CollectionType.Art, "C25_COMIC005");
                    return DARUMA_COMIC;
                case 4:
                    GameCollection.AddCollection(GameCollection.CollectionType.Art, "C26_COMIC006");
                    return AMAZONA_COMIC;
                case 5:
                    GameCollection.AddCollection(GameCollection.CollectionType.Art, "C27_COMIC007");
                    return HEAD_OF_THE_CLASS_COMIC;
                case 6:
                    GameCollection.AddCollection(GameCollection.CollectionType.Art, "C28_COMIC008");
                    return TRUE_AMAZONA_COMIC;
            }
        }

        return null;
    }

	public void Advance()
	{
        // Ignored during a slide or on the last page; with a null page list NumComics is 0, so
        // nothing happens.
        if (locked || currentComic + 1 >= NumComics) return;
        MoveToNextComic();
	}

	private void MoveToNextComic()
	{
		// The page being left becomes previousWrapper, to be freed once the slide finishes.
		if (currentWrapper) {
			previousWrapper = currentWrapper;
		}

		currentComic++;
		// Moves the target one screen width to the right of the current page.
		offset.x += ScreenWidth;

		LoadComic ();

	}

	public void Retreat()
	{
        // Ignored during a slide or when already on page 0.
        if (locked || currentComic <= 0) return;
        MoveToPreviousComic ();
	}

	private void MoveToPreviousComic()
	{
		if (currentWrapper) {
			previousWrapper = currentWrapper;
		}

		currentComic--;
		offset.x -= ScreenWidth;
		
		LoadComic ();

	}

	private void LoadComic()
	{
        // When no texture loads, no page or slide is made, though currentComic and offset have
        // already moved.
        Texture2D texture = Resources.Load(NextPath, typeof(Texture2D)) as Texture2D;
		if (texture) {
			currentWrapper = new GameObject("Comic " + currentComic.ToString());
			currentWrapper.transform.position = offset;
			
			var filter = currentWrapper.AddComponent<MeshFilter>();

			// The plane is as tall as the orthographic view (2 * orthographicSize), and its width
			// follows the texture's own aspect.
			float aspect = (float)texture.width/(float)texture.height;
			float height = Camera.main.orthographicSize * 2;

			ScreenWidth = (height) * Camera.main.aspect;

			Mesh mesh = PlaneGenerator.GenerateBasicPlane(height*aspect, height); 
			filter.sharedMesh = mesh;

			// Each page gets its own material, which UnloadComic destroys later.
			Material m = new Material (Shader.Find("Unlit/Texture"));

			var renderer = currentWrapper.AddComponent<MeshRenderer>();
			
			renderer.sharedMaterial = m;
			m.SetTexture("_MainTex", texture);

			RunInterpolate();
		}
	}
    void RunInterpolate()
    {
        StartCoroutine(InterpolateToNew());
    }

	System.Collections.IEnumerator InterpolateToNew()
	{
		float progress = 0;
		Vector3 from = transform.position;
		// Aims at the page offset, 10 units back along z.
		Vector3 to = offset + Vector3.forward * -10;
        locked = true;

        // progress can pass 1 on the last frame before the loop ends.
        while(progress < 1)
		{
			progress += Time.deltaTime * STEP;

			transform.position = Vector3.Lerp(from, to, curve.Evaluate(progress));
			yield return null;
		}

        // Unlocks before freeing the old page, so the next Advance or Retreat can start at once.
        locked = false;
        UnloadComic();
    }

    /// <summary>
    /// Frees the page currently shown by passing it through previousWrapper.
    /// </summary>
    public void Unload()
    {
        if (currentWrapper)
        {
            previousWrapper = currentWrapper;
            UnloadComic();
        }
    }

    private void UnloadComic()
	{
		if (previousWrapper) {
			MeshFilter filter = previousWrapper.GetComponent<MeshFilter>();
			// The texture is read from the material before the material is destroyed, because
			// afterwards it can no longer be reached. Object.Destroy on the wrapper takes effect
			// at the end of the frame.
			Object.DestroyImmediate(filter.sharedMesh);
			
			MeshRenderer renderer = previousWrapper.GetComponent<MeshRenderer> ();

			Texture oldTexture = renderer.sharedMaterial.GetTexture("_MainTex");

			Object.DestroyImmediate(renderer.sharedMaterial);
			
			Resources.UnloadAsset(oldTexture);

			Object.Destroy(previousWrapper);
		}
	}
}
