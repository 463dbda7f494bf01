/*
 * Scrolls a credits TextMesh upward at scrollSpeed until it passes a stopping point, then finishes
 * in one of two ways. In game, the end animation is triggered, FinishCredits lowers the stage
 * curtain after 3 seconds, and End returns to the menu. In the menu, the text fades out and the
 * credits window is closed. The text comes from the mesh itself, or from GameCredits when the mesh
 * is empty.
 */
#pragma warning disable 0162
using UnityEngine;
public class Credits : MonoBehaviour {
    float height;
	public float maxSpeed = 1.35f;
    public float scrollSpeed = 1f;

    /// <summary>
    /// OnEnable replaces this with -6 before the first Update.
    /// </summary>
    float _y = -10f;
    public bool menuCredits = false;

    public bool creditsFinished = false;

    public Animator staffRollEnd;

    private float _linesOfCredits;
    public float Lines {
        get {
            return _linesOfCredits;
		}
		private set {
			_linesOfCredits = value;
        }
	}
	
	void Start() {
        if(!menuCredits)
            MusicPlayer.PlayMusic(Resources.Load("Prefabs/Music/Staff_Roll_Music") as GameObject);
		TextMesh mesh = gameObject.GetComponent<TextMesh>();
		if(mesh.text.Length == 0) {
            GenerateCredits();
		}
		else {
			// Example: 20 text lines give 20 + 3 - 10 = 13.
			Lines = mesh.text.Split('\n').Length + 3 - 10;
			// This is the full rendered height, twice the half-extent, and Update stops scrolling
			// once the position passes it less 4.
			height = mesh.GetComponent<Renderer>().bounds.extents.y * 2;
		}
	}
	
	public void Reset() {
		gameObject.GetComponent<TextMesh>().GetComponent<Renderer>().material.color = Color.white;
        // Reset restarts at maxSpeed, not at scrollSpeed's starting value of 1.
        scrollSpeed = maxSpeed;
        creditsFinished = false;
	}
	
	public void GenerateCredits() {
		TextMesh mesh = gameObject.GetComponent<TextMesh>();
		mesh.text = GameCredits.text;
		Lines = mesh.text.Split('\n').Length + 3 - 10;
		height = mesh.GetComponent<Renderer>().bounds.extents.y * 2;
	}


    void OnEnable() {
         _y = -6f;
    }

    protected virtual void Update() {
        int multiplier = 1;
        _y += Time.smoothDeltaTime * scrollSpeed * multiplier;
        transform.localPosition = Vector3.up * _y;
        float addToSpot = 0;
        if (menuCredits)
        {
            addToSpot = 2;
        }
        // Example: with a height of 30, in-game credits stop past y = 26 and menu credits past y =
        // 28. creditsFinished keeps the timers from being created more than once.
        if (transform.localPosition.y > height  - 4 + addToSpot &&
          !creditsFinished) {
              creditsFinished = true;
            scrollSpeed = 0;
            if( !menuCredits ) {
                staffRollEnd.SetTrigger("DoRoar");
                // Outside the menu this runs FinishCredits after 3 seconds; the fade at 5 seconds
                // runs it only for the menu credits.
                Timer.CreateTimer(3f, FinishCredits);
            }
            Timer.CreateTimer(5, FadeOut);
        }
    }

    void FadeOut() {
        StartCoroutine(DoFadeOut());
    }

    System.Collections.IEnumerator DoFadeOut() {
        TextMesh textMesh = gameObject.GetComponent<TextMesh>();
        float start = textMesh.GetComponent<Renderer>().material.color.a;
        float time = 0;

        const float FADE_TIME = 1f;
        while (time < FADE_TIME) {
            time += Time.deltaTime;
            // FADE_TIME is 1, so the elapsed time serves directly as the Lerp factor and alpha
            // reaches 0 after one second.
            float c = Mathf.Lerp(start, 0, time);
            Color cl = textMesh.GetComponent<Renderer>().material.color;
            cl.a = c;
            textMesh.GetComponent<Renderer>().material.color = cl;
            yield return null;
        }
        if (menuCredits)
            FinishCredits();
    }

    protected virtual void FinishCredits() {
		creditsFinished = true;
		scrollSpeed = 0;
        if (!menuCredits) {
		    GameObject stageClear = GameObject.Find("Stage_Clear_curtain");
		    Vector2 dest = new Vector2(0, -1.9f);
		    stageClear.GetComponent<CinematicMover>().MoveTo(dest, 4);
		    Timer.CreateTimer(3, End);
        }
        else
        {
            UIWindow credits = GameUI.instance.GetWindow("CreditsWindow") as UIWindow;
            credits.Cancel();
        }
	}

    void End() {
        GameObject.Destroy( UIController.current.gameObject );

		GameInfo.SetNextLevel();
		GameInfo.SetCurrentMode(0);
		// This runs after SetCurrentMode, whose reset points the next level at 1-1, and overrides
		// it with Menu. It also sets the test flag, so the Loader loads the MomoCatcher scene
		// first and then Menu.
		GameInfo.SetNextLevel("Menu", true);

        Color blackAlpha = Color.white;
        blackAlpha.a = 0;
		GameInfo.UnlockLevelSelect();
        ScreenFader.FadeScreen(blackAlpha, 2, delegate {
            GameInfo.LevelEnd();
        });
    }
}
