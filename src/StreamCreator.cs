// StreamCreator (can be used) for create Level files
using UnityEngine;
using System.IO;
using System.Globalization;

public class StreamCreator
{
    /// <summary>
    /// Created on first use by CheckInstance. All static methods share its writer and running
    /// checksum.
    /// </summary>
    private static StreamCreator mInstance = null;
    private static void CheckInstance() 
	{ 
		if (mInstance == null)
			mInstance = new StreamCreator();
	}

    StreamWriter mWriter = null;
    int mSeed = 0;

    public static void OpenCreatorStream(StageCreator aCreator)
    {
        CheckInstance();
        // Any stream still open is closed first, which writes that stream's checksum row.
        CloseCreatorStream();
        mInstance.mWriter = new StreamWriter(aCreator.mFileName + ".txt");
        // This is the same starting seed that StageBank.CheckCRC uses, so a freshly written file
        // passes the check.
        mInstance.mSeed = 0x7CAFEC3C;
        // Name, Hint and Difficulty always become the first three rows.
        AddGeneralData(aCreator);
    }
	
	// can (not must) call 
	public static void CloseCreatorStream()
	{
        if (IsStreamOpen())
        {
            // The checksum goes on the last line followed by a newline. This gives the reader its
            // checksum row and the empty final row it skips.
            mInstance.mWriter.Write(mInstance.mSeed + "\n");
            mInstance.mWriter.Close();
            mInstance.mWriter = null;
        }
	}

    // One row, its CRC run on the way StageBank.CheckCRC reads it
    static void AddRow(string aRow)
    {
        // Rows added while no stream is open are dropped without notice.
        if (IsStreamOpen())
        {
            mInstance.mWriter.Write(aRow + "\n");
            // Only the row text is hashed, without the newline, matching the rows as the reader
            // splits them.
            mInstance.mSeed = CRC.GetCRC(mInstance.mSeed, aRow.ToCharArray(), 0, aRow.Length);
        }
    }
	
	static bool IsStreamOpen()
	{
        if ((mInstance != null) && (mInstance.mWriter != null))
        {
            return true;
        }
        return false;
	}
	

    static string ReplaceComas(string aLine)
    {
        // A comma would split a name or hint into extra fields, so commas become '^'; AddStage
        // turns '^' back into ','.
        return aLine.Replace(',', '^');
    }

    static void AddGeneralData(StageCreator aCreator)
    {
        AddRow("Name," + ReplaceComas(aCreator.mDispName));
        AddRow("Hint," + ReplaceComas(aCreator.mHint));
        AddRow("Difficulty," + aCreator.mDifficulty);
    }

    public static void AddFinalButton(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer, VectF aPos)
    {
        // Writes six fields, the count AddStage requires for FinalButton. The invariant culture
        // keeps '.' as the decimal separator.
        AddRow("FinalButton," + aId + "," + (int)aExecuteLayer + "," + (int)aRenderLayer + "," + aPos.mX.ToString(CultureInfo.InvariantCulture) + "," + aPos.mY.ToString(CultureInfo.InvariantCulture));
    }

    public static void AddStageTimer(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer)
    {
        AddRow("StageTimer," + aId + "," + (int)aExecuteLayer + "," + (int)aRenderLayer);
    }
    public static void AddStageCounter(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer)
    {
        AddRow("StageCounter," + aId + "," + (int)aExecuteLayer + "," + (int)aRenderLayer);
    }

    public static void AddRuleTableL(int aNum, int[] aTable)
    {
        // Writes a header with the rule count, then aNum rows of six ints taken from aTable
        // starting at i*6, so aTable needs at least aNum*6 entries. For example, aNum 2 writes
        // slots 0 to 5, then 6 to 11.
        AddRow("RouteTable," + aNum);
        for (int i = 0; i < aNum; i++)
        {
            AddRow(string.Join(",", new System.ArraySegment<int>(aTable, i * 6, 6)));
        }
    }

    public static void AddBlade(int aUnicId, BladeType aType, BladeDesc aDesc)
    {
        // Writes nineteen fields in the order AddStage reads them, with booleans written as 1 or
        // 0.
        AddRow("Blade," + aUnicId + "," + (int)aType + "," + aDesc.mScale.ToString(CultureInfo.InvariantCulture) + "," + aDesc.mPos0.mX.ToString(CultureInfo.InvariantCulture) + "," + aDesc.mPos0.mY.ToString(CultureInfo.InvariantCulture) + "," + aDesc.mPos1.mX.ToString(CultureInfo.InvariantCulture) + "," + aDesc.mPos1.mY.ToString(CultureInfo.InvariantCulture)
            + "," + aDesc.mRot0.ToString(CultureInfo.InvariantCulture) + "," + aDesc.mRot1.ToString(CultureInfo.InvariantCulture) + "," + (int)aDesc.mLayer + "," + aDesc.mLockTime.ToString(CultureInfo.InvariantCulture) + "," + aDesc.mMoveBackTime.ToString(CultureInfo.InvariantCulture) + "," + (aDesc.mFlip ? 1 : 0)
            + "," + (aDesc.mSilent ? 1 : 0) + "," + (aDesc.mAuto ? 1 : 0) + "," + aDesc.mJustRot.ToString(CultureInfo.InvariantCulture) + "," + (aDesc.mUntouchable ? 1 : 0) + "," + aDesc.mLocked.ToString(CultureInfo.InvariantCulture));
    }
}
