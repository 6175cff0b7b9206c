/*
 * Names popup confirm and cancel messages; Count equals 2, the number of entries before it.
 */
namespace ZenreZo.Screens
{
    public enum EUiMessageType
    {
        PopupConfirm,
        PopupCancel,
        Count
    }
}
