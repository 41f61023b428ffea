// Stand-in for NGUI: the press-scale effect of a button (nothing is drawn, so it holds nothing)
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
