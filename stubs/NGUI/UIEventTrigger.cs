// Stand-in for NGUI: runs its onClick delegates on the OnClick message
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick() { EventDelegate.Execute(onClick); }
}
