/*
 * Stores packs in a list in the order they were added. Lookups go by pack id, except
 * GetPackNameForLevel, which searches by stage. Unknown ids give an empty stage array or null
 * rather than throwing.
 */
using System.Collections.Generic;

// The level packs by id ("P1".., "DC"), each with its name and stages in order
public class PackMan
{
    class Pack
    {
        public string mId;
        public string mName;
        public List<string> mStages;
    }

    List<Pack> mPacks = new List<Pack>();

    public void AddPack(string aId, string aName, IEnumerable<string> aStages)
    {
        // Adding an existing id replaces that pack and moves it to the end of the list.
        RemovePack(aId);
        mPacks.Add(new Pack { mId = aId, mName = aName, mStages = new List<string>(aStages) });
    }

    public void RemovePack(string aId)
    {
        mPacks.RemoveAll(p => p.mId == aId);
    }

    public string[] GetStages(string aId)
    {
        Pack lPack = mPacks.Find(p => p.mId == aId);
        // A copy is returned, so callers cannot change the stored order.
        return lPack == null ? new string[0] : lPack.mStages.ToArray();
    }

    public string GetFirstStage(string aId)
    {
        string[] lStages = GetStages(aId);
        return lStages.Length > 0 ? lStages[0] : null;
    }

    // null after the last stage
    public string GetNextStage(string aId, string aStage)
    {
        string[] lStages = GetStages(aId);
        // With stages A, B, C: B gives index 2, so the result is C. C gives 3, so the result is
        // null. An unknown stage gives -1 + 1 = 0, so the result is also null.
        int lIndex = System.Array.IndexOf(lStages, aStage) + 1;
        return lIndex > 0 && lIndex < lStages.Length ? lStages[lIndex] : null;
    }

    public string GetPackNameForLevel(string aStage)
    {
        // The DC pack is skipped, so a stage also listed there reports its regular pack. The first
        // match in list order wins.
        Pack lPack = mPacks.Find(p => p.mId != "DC" && p.mStages.Contains(aStage));
        return lPack == null ? null : lPack.mName;
    }
}
