/*
 * Shows a one-button message panel and hides it when DismissCurrentPopup fires. Show fills the
 * labels and subscribes the panel, and the dismissal unsubscribes it before deactivating.
 */
using Game;

/// <summary>
/// A message with one button; the button's press sends DismissCurrentPopup, which hides it.
/// </summary>
internal class MessagePopup : BKPanel
{
    public UILabel title;
    public UILabel message;
    public UILabel button;

    internal static void Show(string a_title, string a_message, string a_button, bool a_hasCancel)
    {
        MessagePopup popup = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("MessagePopup") as MessagePopup;
        popup.title.text = a_title;
        popup.message.text = a_message;
        popup.button.text = a_button;
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.DismissCurrentPopup, popup.OnDismiss);
    }

    private void OnDismiss(BKEventParameter a_args)
    {
        // TriggerEvent calls a copy of the handler list, so removing the listener inside this
        // handler is allowed.
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.DismissCurrentPopup, OnDismiss);
        ServiceLocator<GameRoot>.Instance.uiManager.DeactivatePanel("MessagePopup");
    }
}
