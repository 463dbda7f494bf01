/*
 * Tracks a hoop combo. Each Increment raises count (capped at 99), plays a rising combo sound,
 * passes energy to players in wonder form and redraws the digit sprites. Five seconds without an
 * Increment, counted only while unpaused, calls Reset. Every eighth hit awards Momoko a token and
 * bumps maxCount, which ResetMaxCount reports to analytics before zeroing. The three renderers'
 * materials share one _Hue value: it steps by 0.125 per hit below eight, then cycles continuously
 * while the combo lasts.
 */
using UnityEngine;

public class WonderCounter : UIWindow
{
    private const float comboTimer = 5.0f;
    public static WonderCounter instance;

    public SpriteRenderer ltDigit;
    public SpriteRenderer rtDigit;
    public SpriteRenderer texter;

    public Sprite[] numbers;
    public Sprite[] combos;
    /// <summary>
    /// Increment picks index count-1 clamped to 0..8. Hits past the ninth replay the last sound,
    /// and multiples of 8 always use index 7.
    /// </summary>
    public static string[] ringSfxString = { "momo_hoop_combo_01", "momo_hoop_combo_02", "momo_hoop_combo_03", "momo_hoop_combo_04", "momo_hoop_combo_05", "momo_hoop_combo_06", "momo_hoop_combo_07", "momo_hoop_combo_08", "momo_hoop_combo_09" };

    /// <summary>
    /// Seconds since the last Increment, compared with comboTimer in Update.
    /// </summary>
    private float boopTimer = 0;

    public int count = 0;

    /// <summary>
    /// Tokens awarded since the last ResetMaxCount.
    /// </summary>
    private int maxCount = 0;

    private float comboDigiSpecial = 0;

    private float Hue = 0;

    protected override void OnAwake()
    {
        instance = this;
    }

    private void Update()
    {
        //stop tracking time if we're paused.
        if (PauseManager.IsPaused(PauseManager.EntityMask.Everything)) { return; }

        boopTimer += Time.deltaTime;
        // boopTimer is not zeroed here, so Reset runs every frame after the timeout until the next
        // Increment, reapplying the same hidden state.
        if (boopTimer >= comboTimer)
        {
            Reset();
        }

        // At 8 or more hits, hue drifts 0.125 per second, one full cycle in 8 seconds, wrapping to
        // 0 once it reaches 1.
        if (count >= 8)
        {
            if (Hue >= 1)
            {
                Hue = 0;
            }
            else if (Hue < 1)
            {
                Hue += 0.125f * Time.deltaTime;
            }

            rtDigit.material.SetFloat("_Hue", Hue);
            ltDigit.material.SetFloat("_Hue", Hue);
            texter.material.SetFloat("_Hue", Hue);
        }
    }

    public void Reset()
    {
        Hue = 0;
        rtDigit.material.SetFloat("_Hue", 0);
        ltDigit.material.SetFloat("_Hue", 0);
        texter.material.SetFloat("_Hue", 0);

        count = 0;

        texter.sprite = numbers[0];
        ltDigit.sprite = numbers[0];
        rtDigit.sprite = combos[0];

        rtDigit.enabled = false;
        texter.enabled = false;
        ltDigit.enabled = false;
    }

    public void Increment()
    {
        // The clamp keeps count at 99 at most, which fits the two digits DoCount can draw.
        count = Mathf.Clamp(count + 1, 0, 99);

        //do work done when count is at least 1
        if(count > 0)
        {
            int soundindex = Mathf.Clamp(count - 1, 0, ringSfxString.Length-1);

            //play sfx
            if( count % 8 == 0)
            {
                SoundPlayer.PlaySound(ringSfxString[7]);

                //award free addition token.
                
                PlayerSpawner.Momoko.AddToken();
                maxCount++;
            }
            else
            {
                if(count == 10)
                {
                    AchievementManager.ReportProgress(AchievementManager.AchievementType.Chain10, 1);
                }
                else if (count == 30)
                {
                    AchievementManager.ReportProgress(AchievementManager.AchievementType.Chain30, 1);
                }

                SoundPlayer.PlaySound(ringSfxString[soundindex]);
            }

            // The same clamped index is passed to Energize, so its value also stops rising after
            // the ninth hit.
            IncrementWonder(soundindex);
            

            if(count < 8)
            {
                // Below eight, hue is read back from the material and advanced one step per hit:
                // 0.125, 0.25, and so on, wrapping to 0 after reaching 1.
                Hue = rtDigit.material.GetFloat("_Hue");
                if (Hue >= 1)
                {
                    Hue = 0;
                }
                else if (Hue < 1)
                {
                    Hue += 0.125f;
                }

                rtDigit.material.SetFloat("_Hue", Hue);
                ltDigit.material.SetFloat("_Hue", Hue);
                texter.material.SetFloat("_Hue", Hue);
            }

            DoCount();
        }

        boopTimer = 0;
    }

    private void IncrementWonder(int soundindex)
    {
        if (PlayerForms.InWonderForm(1))
        {
            PlayerSpawner.Momoko.Energize(soundindex);
        }

        if (PlayerSpawner.MomoMom && PlayerForms.InWonderForm(3))
        {
            PlayerSpawner.MomoMom.Energize(soundindex);
        }
    }

    public void ResetMaxCount()
    {
        if (maxCount > 0)
        {
            GoogleAnalytics.LogEvent(GoogleAnalytics.AnalyticsCategories.Player, "Wonder Hoop Token", maxCount.ToString());
        }
        maxCount = 0;
    }

    private void DoCount()
    {
        // Index is count-2 clamped to the array: count 2 uses combos[0], and counts past the
        // array's end reuse the last sprite.
        int comboIndex = Mathf.Clamp(count - 2, 0, combos.Length - 1);

        // Digits come back ones-first: 27 gives [7, 2], so ltDigit shows 7 and texter shows 2.
        int[] numberArray = GetDigitArray(count);

        // A count of 0 or 1 hides all three renderers, though sprites are still assigned below.
        if (count <= 1)
        {
            rtDigit.enabled = false;
            texter.enabled = false;
            ltDigit.enabled = false;
        }
        else
        {
            if(count == 2)
            {
                // At count 2, this overwrites the hue step Increment just applied, so the first
                // visible combo starts unshifted.
                rtDigit.material.SetFloat("_Hue", 0);
                ltDigit.material.SetFloat("_Hue", 0);
                texter.material.SetFloat("_Hue", 0);
            }
            rtDigit.enabled = true;
            rtDigit.sprite = combos[comboIndex]; //shift num back to the array bounds

            ltDigit.enabled = true;
            texter.enabled = true;
        }

        if(numberArray.Length > 1)
        {
            texter.sprite = numbers[numberArray[1]];
            ltDigit.sprite = numbers[numberArray[0]];
        }
        else
        {
            texter.enabled = false;
            ltDigit.sprite = numbers[numberArray[0]];
        }
    }

    private int[] GetDigitArray(int inNum)
    {
        int digitCount = GetDigitCount(inNum);
        int[] returnArray = new int[digitCount] ;

        for (int i = 0; i < digitCount; i++)
        {
            returnArray[i] = inNum % 10;
            inNum /= 10;
        }

        return returnArray;
    }

    private int GetDigitCount(int num)
    {
        // Returns 1 for 9 or less and 2 above. count never exceeds 99, so two digits always
        // suffice.
        if (num > 9)
            return 2;
        else
            return 1;
    }

    #region WindowCode

    public override void OnClose()
    {
        base.OnClose();
        // Closing only zeroes count. Hue, sprites and boopTimer keep their state until Reset.
        count = 0;
    }

    #endregion
}
