using System;

/// <summary>
/// The message box: a click runs its delegate, and the box hides only when the delegate does so.
/// </summary>
public class MSGBoxUI : BaseUI
{
    public enum MSGTYPE
    {
        ONLY_OK,
        OK_AND_CANCEL,
    }

    public MSGTYPE type;
    public string text;
    public string okText;
    public Action delegateOnOK;
    public Action delegateOnCancel;

    public void CreateMsgBox(MSGTYPE type, string text)
    {
        this.type = type;
        this.text = text;
        okText = "OK";
        delegateOnOK = null;
        delegateOnCancel = null;
        Show();
    }

    public void SetOkText(string text)
    {
        okText = text;
    }
}
