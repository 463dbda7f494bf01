/*
 * Counts a tick every tickTime seconds and cycles frame through 0 to 8. hasTicked is true only in
 * the Update where a tick happens, so gates reading it act once per tick.
 */
using UnityEngine;

public class LaserGateTimer : MonoBehaviour
{
    [SerializeField]
    private const int MAX_FRAMES = 8;
    public float tickTime = 0.5f;
    private float _currentFrameTime;
    private int _frame;
    public int frame
    {
        get { return _frame; }
        private set { _frame = value; }
    }
    private int _gridFrame;
    public int gridFrame
    {
        get { return _gridFrame; }
        private set { _gridFrame = value; }
    }
    private bool _hasTicked;
    public bool hasTicked
    {
        get { return _hasTicked; }
        private set { _hasTicked = value; }
    }

    private void Start()
    {
        _currentFrameTime = Time.time;
        frame = 0;
    }
    private void Update()
    {
        if (Time.time - _currentFrameTime >= tickTime)
        {
            _currentFrameTime = Time.time;
            hasTicked = true;
            frame += 1;
        }
        else hasTicked = false;

        // Going past 8 resets to 0 in the same Update, so readers see 0 with hasTicked true and
        // never see 9.
        if (frame > MAX_FRAMES)
        {
            frame = 0;
        }
    }
}
