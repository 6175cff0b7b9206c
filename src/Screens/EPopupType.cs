/*
 * Names popup kinds, from new game and pause to confirm-delete and the play modes.
 */
namespace ZenreZo.Screens
{
    public enum EPopupType
    {
        NewGame,
        Quit,
        SignIn,
        Pause,
        Quest,
        ConfirmDelete,
        PracticeMode,
        TrialMode
    }
}
