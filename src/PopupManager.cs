/*
 * Generic yes/no popup: ShowPopup sets the message and shows it, and either button hides it and
 * then reports Yes or No to the registered callback.
 */
using UnityEngine;

public class PopupManager : BaseUIManager
{
    public UILabel content;

    public void ShowPopup(string content)
    {
        this.content.text = content;
        Show(null);
    }

    public void OnYesClick()
    {
        Hide(() =>
        {
            DispatchTweenForButtonFinishEvent(ButtonName.Yes);
        });
    }

    public void OnNoClick()
    {
        Hide(() =>
        {
            DispatchTweenForButtonFinishEvent(ButtonName.No);
        });
    }
}
