/*
 * Animates a record collection panel: opening slides the sleeve and record apart along x, closing
 * slides them back, and an opened panel spins the record. The base ProcessAnimation runs first,
 * then currentPanelState picks which step runs on each call. Activate and Deactivate only reset
 * the slide speed and set that state, and the movement itself happens in later ProcessAnimation
 * calls.
 */
using UnityEngine;

public class UIMusicCollectionsPanel : UICollectionsPanel
{
    /// <summary>
    /// The record's local x at which opening stops.
    /// </summary>
    public float openDistance = 0.1f;

    public float spinSpeed = 1.5f;

    public GameObject sleeve;

    public GameObject record;

    public Sprite recordSprite;

    private float slideSpeed;

    public float maxSlideSpeed = 0.5f;

    public float openEase = 0.5f;

    public float closeEase = 0.2f;

    private float spinAngle;

    protected override void Awake()
    {
        base.Awake();
        // The sleeve's sprite renderer becomes the thumbnail, and the record starts centred at
        // local x 0, the point that closing returns to.
        this.thumbSprite = this.sleeve.GetComponent<SpriteRenderer>();
        Vector3 localPosition = this.record.transform.localPosition;
        localPosition.x = 0f;
        this.record.transform.localPosition = localPosition;
    }

    public override void Activate()
    {
        this.slideSpeed = 0f;
        this.currentPanelState = UICollectionsPanel.collectionPanelStates.opening;
    }

    public override void Deactivate()
    {
        this.slideSpeed = 0f;
        this.currentPanelState = UICollectionsPanel.collectionPanelStates.closing;
    }

    protected override void ProcessAnimation()
    {
        base.ProcessAnimation();
        if (this.currentPanelState == UICollectionsPanel.collectionPanelStates.inactive)
        {
            this.spinAngle = 0f;
            return;
        }
        if (this.currentPanelState == UICollectionsPanel.collectionPanelStates.opening)
        {
            float x = this.record.transform.localPosition.x;
            // Speed eases toward maxSlideSpeed by openEase on each call: with a max of 0.5 and an
            // ease of 0.5 it goes 0, 0.25, 0.375 and so on.
            this.slideSpeed = Mathf.Lerp(this.slideSpeed, this.maxSlideSpeed, this.openEase);
            Vector3 step = new Vector3(this.slideSpeed, 0f, 0f) * Time.deltaTime;
            // Sleeve and record move the same step in opposite directions; the state switches only
            // once the record has reached openDistance, so it can pass that point by up to one
            // step.
            if (x < this.openDistance)
            {
                this.sleeve.transform.localPosition = this.sleeve.transform.localPosition - step;
                this.record.transform.localPosition = this.record.transform.localPosition + step;
            }
            else
            {
                this.currentPanelState = UICollectionsPanel.collectionPanelStates.opened;
            }
        }
        else if (this.currentPanelState == UICollectionsPanel.collectionPanelStates.closing)
        {
            Vector3 localPosition = this.record.transform.localPosition;
            this.slideSpeed = Mathf.Lerp(this.slideSpeed, this.maxSlideSpeed, this.closeEase);
            Vector3 step = new Vector3(this.slideSpeed, 0f, 0f) * Time.deltaTime;
            // Closing ends once the record's x is no longer above 0, so it can end up to one step
            // below 0.
            if (localPosition.x > 0f)
            {
                this.sleeve.transform.localPosition = this.sleeve.transform.localPosition + step;
                this.record.transform.localPosition = this.record.transform.localPosition - step;
            }
            else
            {
                this.currentPanelState = UICollectionsPanel.collectionPanelStates.inactive;
            }
        }
        else if (this.currentPanelState == UICollectionsPanel.collectionPanelStates.opened)
        {
            // spinAngle starts at 0, is set to -spinSpeed on the first opened call and stays
            // there, so the record turns by -spinSpeed degrees about z on each call, a rate tied
            // to frame rate rather than time.
            if (this.spinAngle < this.spinSpeed)
            {
                this.spinAngle = -this.spinSpeed;
            }
            Vector3 euler = new Vector3(0f, 0f, this.spinAngle);
            this.record.transform.Rotate(euler);
        }
    }

    public GameObject lockedTab;
}
