/*
 * Draws a trail under the first touch and plays a swipe sound for fast moves. A touch start spawns
 * the trail object, moves drag it and may play the sound, and the end of the touch destroys it.
 * Touches are ignored once GameController reports game over.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameObject touchTrailPrefab;

    private GameObject touchTrail;
    /// <summary>
    /// The minimum swipe speed for the sound, in screen pixels per second. For example, at 1/60 s
    /// per frame, a 50-pixel move gives 3000 and stays silent, while 75 pixels gives 4500.
    /// </summary>
    private float swipeNoiseMinimum = 3750f;
    private float lastSwipeTime;
    private float swipeNoiseLength;
    private AudioSource swipeAudio;
    
    void Start()
    {
        swipeAudio = GetComponent<AudioSource>();
        //Swipe time is used later against lastSwipeTime to prevent infinite swipe audio replay.
        swipeNoiseLength = swipeAudio.clip.length;
        //deduct swipeNoiseLength off lastSwipeTime which ensures that if user swipes off the bat then the sound is played.
        lastSwipeTime = swipeNoiseLength * -1;
    }

    void Update()
    {
        if (Input.touchCount > 0 && !GameController.GetInstance().IsGameOver()) {
            Touch touch = Input.GetTouch(0);
            Vector3 touchPos = Camera.main.ScreenToWorldPoint(touch.position);
            touchPos.z = 0;
            switch (touch.phase) {
                case TouchPhase.Began:
                    this.touchTrail = Instantiate(touchTrailPrefab, touchPos, Quaternion.identity);
                    break;
                case TouchPhase.Moved:
                    // This relies on a Began phase of this touch having already created the trail.
                    touchTrail.transform.position = touchPos;
                    var touchMagnitude = Mathf.Abs(touch.deltaPosition.magnitude);
                    var touchDelta = touchMagnitude / touch.deltaTime;
                    // The sound can only restart once a full clip length has passed since it last
                    // started, so fast strokes do not stack replays.
                    if (lastSwipeTime + swipeNoiseLength < Time.time && touchDelta > swipeNoiseMinimum) {
                        swipeAudio.Play();
                        lastSwipeTime = Time.time;
                    }
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    Destroy(touchTrail);
                    break;
            }
        }
    }
}
