// Stand-in for the HockeyApp crash and feedback plug-in: there is no feedback form to show
using UnityEngine;

public class HockeyAppPlugin : MonoBehaviour
{
    public void showFeedbackForm() { }
}
