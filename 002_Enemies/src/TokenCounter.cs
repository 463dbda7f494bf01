/*
 * Shows the global token and credit counts as text, plus up to eight token icons. OnStart
 * subscribes UseToken to TokensChanged for any player. On a decrease, UseToken hides the first
 * icon, plays the UseToken animation and redraws after 0.3 seconds; otherwise it redraws at once.
 * CheckTokens records the drawn count in oldTokens so the next change can be classed as a spend or
 * a gain.
 */
using UnityEngine;

public class TokenCounter : UIWindow
{
    public static TokenCounter instance;

    protected int oldTokens = 0;
    public Transform[] tokenObjs = new Transform[MAX_TOKENS];

    private TextMesh textCount, creditsCount;
    protected int tokens
    {
        get { return GameInfo.tokenCount; }
    }
    protected int Credits
    {
        get { return GameInfo.creditCount; }
    }


    protected Animator anim;
    protected Animator[] tokenAnims;

    #region WindowCode

    private const int MAX_TOKENS = 8;
    protected override void OnAwake()
    {
        base.OnAwake();

        instance = this;

        textCount = transform.FindChild("TokenText").GetComponent<TextMesh>();
        creditsCount = transform.FindChild("CreditsText").GetComponent<TextMesh>();

        anim = GetComponent<Animator>();
        // tokenAnims[i - 1] takes the Animator of tokenObjs[i], so the first icon gets no entry.
        // The loop needs tokenObjs to hold all eight transforms assigned.
        tokenAnims = new Animator[7];
        for (int i = 1; i < tokenObjs.Length; i++)
        {
            tokenAnims[i - 1] = tokenObjs[i].GetComponent<Animator>();
        }

    }

    protected override void OnStart()
    {
        PlayerSpawner.RegisterForEvent(Players.Any, PlayerMessages.TokensChanged, UseToken);

        CheckTokens();
    }



    void UseToken()
    {
        if (tokens < oldTokens)
        {
            tokenObjs[0].renderer.enabled = false;
            anim.SetTrigger("UseToken");
            Timer.CreateTimer(0.3f, CheckTokens);
        }
        else
        {
            CheckTokens();
        }
    }

    public virtual void CheckTokens()
    {
        textCount.text = tokens.ToString();
        creditsCount.text = Credits.ToString();

        oldTokens = tokens;

        // Icons 0 to tokenNum-1 are shown and the rest hidden. For example, 3 tokens shows icons
        // 0–2, while 12 tokens clamps to 8 and shows all of them.
        int tokenNum = Mathf.Clamp(tokens, 0, MAX_TOKENS);
        int index;
        for (index = 0; index < MAX_TOKENS; index++)
        {
            if (index > tokenNum - 1)
            {
                tokenObjs[index].renderer.enabled = false;
            }
            else
            {
                tokenObjs[index].renderer.enabled = true;
            }
        }
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    #endregion
}
