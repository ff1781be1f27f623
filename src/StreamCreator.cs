// StreamCreator (can be used) for create Level files
using UnityEngine;
using System.IO;

public class StreamCreator
{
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
    }
	
	// can (not must) call 
	public static void CloseCreatorStream()
	{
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
        return aLine.Replace(',', '^');
    }

    static void AddGeneralData(StageCreator aCreator)
    {
    }

    public static void AddFinalButton(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer, VectF aPos)
    {
    }

    public static void AddStageTimer(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer)
    {
    }
    public static void AddStageCounter(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer)
    {
    }

    public static void AddRuleTableL(int aNum, int[] aTable)
    {
    }

    public static void AddBlade(int aUnicId, BladeType aType, BladeDesc aDesc)
    {
    }
}
