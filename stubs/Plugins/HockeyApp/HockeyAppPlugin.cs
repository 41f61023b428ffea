// Stand-in for the HockeyApp crash and feedback plug-in: there is no feedback form to show; a request for it is counted
using UnityEngine;

public class HockeyAppPlugin : MonoBehaviour
{
    /// <summary>How often the feedback form was asked for.</summary>
    public int FeedbackFormRequests { get; private set; }

    public void showFeedbackForm() { FeedbackFormRequests++; }
}
