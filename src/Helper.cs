using System;

public static class Helper
{
    /// <summary>
    /// An OK and Cancel box with the text of the id, arg formatted in; each button hides it and runs its action.
    /// </summary>
    public static void ShowOpMsgWithOkAndCancel(int id, Action ok, Action cancel, string arg)
    {
        MSGBoxUI box = ComponentSingleton<MSGBoxUI>.Ins;
        box.CreateMsgBox(MSGBoxUI.MSGTYPE.OK_AND_CANCEL, string.Format(GetOpString(id), arg));
        box.delegateOnOK = () => { box.Hide(true); ok(); };
        box.delegateOnCancel = () => { box.Hide(true); cancel(); };
    }

    /// <summary>
    /// An OK box with the text of the id; OK hides it.
    /// </summary>
    public static void showOpMsg(int id)
    {
        MSGBoxUI box = ComponentSingleton<MSGBoxUI>.Ins;
        box.CreateMsgBox(MSGBoxUI.MSGTYPE.ONLY_OK, GetOpString(id));
        box.delegateOnOK = () => box.Hide(true);
    }

    private static string GetOpString(int id)
    {
        return StringTable.GetString(EStrCategory.OperationFeedback, id) ?? id.ToString();
    }
}
