// The level being written by StreamCreator
public class StageCreator
{
    /// <summary>
    /// The creator fills these fields; nothing here checks them, so any string, including null, is
    /// kept.
    /// </summary>
    public string mFileName;
    public string mDispName;
    public string mHint;
    /// <summary>
    /// No range is enforced on mDifficulty; any int is stored as given.
    /// </summary>
    public int mDifficulty;
}
