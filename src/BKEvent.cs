/// <summary>
/// Events of the menus and the match, sent on the event bus under their names.
/// </summary>
public enum BKEventType
{
    Continue,
    Back,
    Next,
    CarouselNext,
    CarouselPrevious,
    PlayAgain,
    BackToMenu,
    Ready,
    DismissCurrentPopup
}

/// <summary>
/// What an event carries: the object it is about, an extra value, and the text of the button or
/// message.
/// </summary>
public class BKEventParameter
{
    internal object parameter;
    internal object extraParameter;
    internal string Value = string.Empty;
}
