/*
 * Input field that stores its value in prevValue when focus arrives and runs the optional
 * onDeselect action when focus leaves, before the base handling.
 */
using DataBase;
using System;

public class TeamNameInput : UIInput
{
    public Action onDeselect  { protected get; set; }

    public string prevValue  { get; private set; }

    protected override void OnSelect(bool isSelected)
     {
        if (isSelected)
        {
            this.prevValue = this.mValue;
        }
        else if (this.onDeselect != null)
        {
            this.onDeselect();
        }
        base.OnSelect(isSelected);
        return;
     }
}
