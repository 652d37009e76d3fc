// 配置文件
public class Config
{
    /// <summary>
    /// Const values are fixed at compile time and inlined wherever they are used.
    /// </summary>
    public const string MAIN_UI = "MainUI";

    public const string LEVEL = "level";

    public const string LoadIngUI = "loading";
}
