// Stand-in for NGUI: a progress bar's value (0 to 1)
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public float value = 1f;
}
