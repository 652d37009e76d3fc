/// <summary>
/// Holds the running stage score record and the endless multiplier in one shared instance, created
/// lazily through Instance with double-checked locking; the public constructor still allows
/// separate instances.
/// </summary>
public class EndlessModeData
{
    public int CurrentStageTotalScoreRecord;
    public int EndlessMultiplier;

    private static EndlessModeData instance = null;
    private static readonly object lockObj = new object();

    public static EndlessModeData Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new EndlessModeData();
                    }
                }
            }
            return instance;
        }
    }
}
