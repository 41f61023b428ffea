using System;
using System.Reflection;
using Network;

/// <summary>
/// ゲームステートが持つサーバデータ 1 件分
/// Value is the latest copy, PrevValue the one it replaced. GetServer sends the request type given
/// to the constructor and reads the reply's member of the given name.
/// </summary>
public class GameStateParam<T>
{
    private readonly Type messageType;
    private readonly string memberName;

    /// <summary>このセッションでサーバから取得済みか（GameStateParamManager.ClearFinish で戻る）</summary>
    private bool isFinish;

    public T Value { get; private set; }
    public T PrevValue { get; private set; }

    /// <summary>値が入るたびに呼ばれる</summary>
    public event Action<T> OnSetup;

    public GameStateParam(Type messageType, string memberName)
    {
        this.messageType = messageType;
        this.memberName = memberName;
        GameStateParamManager.OnClearFinish += () => isFinish = false;
    }

    /// <summary>ログイン時の値。前回値も同じにする</summary>
    public void InitialData(T value)
    {
        PrevValue = value;
        Value = value;
        isFinish = true;
        if (OnSetup != null) { OnSetup(value); }
    }

    /// <summary>新しい値に差し替え、今の値を前回値に回す</summary>
    public void UpdateData(T value)
    {
        PrevValue = Value;
        Value = value;
        isFinish = true;
        if (OnSetup != null) { OnSetup(value); }
    }

    public void ClearData()
    {
        PrevValue = default(T);
        Value = default(T);
    }

    public void GetServer(Action<bool> finish, bool force)
    {
        GetServer(null, finish, force);
    }

    /// <summary>
    /// サーバから取り直す。force が false で取得済みなら送らずに finish(true)。
    /// finish gets false after an error; error's return value is the reply to the network layer
    /// (true: handled).
    /// </summary>
    public void GetServer(Message.CallbackError error, Action<bool> finish, bool force)
    {
        if (!force && isFinish)
        {
            if (finish != null) { finish(true); }
            return;
        }

        Message.CallbackSuccess success = message =>
        {
            UpdateData((T)ReadMember(message));
            if (finish != null) { finish(true); }
            return true;
        };
        Message.CallbackError failure = (message, errorType, status) =>
        {
            bool handled = error != null && error(message, errorType, status);
            if (finish != null) { finish(false); }
            return handled;
        };
        var request = (Message)Activator.CreateInstance(messageType, success, failure);
        request.Send();
    }

    private object ReadMember(Message message)
    {
        PropertyInfo property = messageType.GetProperty(memberName);
        if (property != null) { return property.GetValue(message, null); }
        return messageType.GetField(memberName).GetValue(message);
    }
}
