namespace DataBase
{
    /// <summary>
    /// 定型あいさつ文 (text table GreetingMessages.csv)
    /// </summary>
    public class GreetingMessages : TextDataManagerBase<GreetingMessages>
    {
    }
}
