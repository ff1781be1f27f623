/*
 * Parses level description text into StageInfo records held in a name-keyed table, and later turns
 * a record into live stage objects. AddStageFile reads a file and passes its text to AddStage.
 * AddStage verifies the trailing checksum, parses the comma-separated rows into route table, final
 * button, timer, counter and blade entries, checks their ids and stores the result. StartStage
 * feeds a stored record to the route manager, the object constructors and the blade game. The
 * static methods other than CheckCRC go through the instance set by the constructor, so a
 * StageBank must be created first.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Globalization;

/// <summary>
/// Holds the id and layers of one stage counter, as read from a StageCounter row.
/// </summary>
public class StageCounterData
{
    public StageCounterData(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer)
    {
        mId = aId;
        mExecuteLayer = aExecuteLayer;
        mRenderLayer = aRenderLayer;
    }

    public ushort mId;
    public ExecuteLayer mExecuteLayer;
    public RenderLayer mRenderLayer;
}

/// <summary>
/// Holds the id and layers of one stage timer, as read from a StageTimer row.
/// </summary>
public class StageTimerData
{
    public StageTimerData(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer)
    {
        mId = aId;
        mExecuteLayer = aExecuteLayer;
        mRenderLayer = aRenderLayer;
    }

    public ushort mId;
    public ExecuteLayer mExecuteLayer;
    public RenderLayer mRenderLayer;
}

public class FinalButtonData
{
    public FinalButtonData(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer, VectF aPosition)
    {
        mId = aId;
        mExecuteLayer = aExecuteLayer;
        mRenderLayer = aRenderLayer;
        // Stores a new VectF built from the given coordinates rather than keeping the caller's
        // object.
        mPosition = new VectF(aPosition.mX, aPosition.mY);
    }

    public ushort mId;
    public ExecuteLayer mExecuteLayer;
    public RenderLayer mRenderLayer;
    public VectF mPosition;
}

/// <summary>
/// Holds everything parsed from one stage. The placeholder texts remain when the text has no Name
/// or Hint row, and mRouteTableL stays null when there is no route table.
/// </summary>
public class StageInfo
{
    public StageInfo()
    {
        mDispName = "UnInicialized";
        mDifficulty = 0;
        mHint = "UnInicialized";
        mRouteTableL = null;
        mFinalButtonData = new System.Collections.Generic.List<FinalButtonData>();
        mStageTimerData = new System.Collections.Generic.List<StageTimerData>();
        mStageCounterData = new System.Collections.Generic.List<StageCounterData>();
        mBladeData = new System.Collections.Generic.List<BladeData>();
    }

    /// <summary>
    /// All four lists share one id pool, so a timer that reuses a button's id is also reported.
    /// Duplicates are only logged, and the stage is still stored.
    /// </summary>
    public void CheckIDs()
    {
        System.Collections.Generic.List<ushort> lAllId = new System.Collections.Generic.List<ushort>();

        for (int i = 0; i < mFinalButtonData.Count; i++)
        {
            if (IsInList(ref lAllId, mFinalButtonData[i].mId))
            {
                Debug.LogError("Duplicated ID (FinalButton) Level: " + mDispName + "   id: " + mFinalButtonData[i].mId);
            }
            lAllId.Add(mFinalButtonData[i].mId);
        }

        for (int i = 0; i < mStageTimerData.Count; i++)
        {
            if (IsInList(ref lAllId, mStageTimerData[i].mId))
            {
                Debug.LogError("Duplicated ID (StageTimer) Level: " + mDispName + "   id: " + mStageTimerData[i].mId);
            }
            lAllId.Add(mStageTimerData[i].mId);
        }

        for (int i = 0; i < mStageCounterData.Count; i++)
        {
            if (IsInList(ref lAllId, mStageCounterData[i].mId))
            {
                Debug.LogError("Duplicated ID (StageCounter) Level: " + mDispName + "   id: " + mStageCounterData[i].mId);
            }
            lAllId.Add(mStageCounterData[i].mId);
        }

        for (int i = 0; i < mBladeData.Count; i++)
        {
            if (IsInList(ref lAllId, mBladeData[i].mId))
            {
                Debug.LogError("Duplicated ID (Blade) Level: " + mDispName + "   id: " + mBladeData[i].mId);
            }
            lAllId.Add(mBladeData[i].mId);
        }
    }

    /// <summary>
    /// This is a linear scan, so CheckIDs takes quadratic time in the number of objects.
    /// </summary>
    bool IsInList(ref System.Collections.Generic.List<ushort> aAllId, ushort aId)
    {
        for (int i = 0; i < aAllId.Count; i++)
        {
            if (aAllId[i] == aId)
            {
                return true;
            }
        }
        return false;
    }

    public string mDispName;
    public int mDifficulty;
    public string mHint;
    public int[] mRouteTableL;
    public System.Collections.Generic.List<FinalButtonData> mFinalButtonData;
    public System.Collections.Generic.List<StageTimerData> mStageTimerData;
    public System.Collections.Generic.List<StageCounterData> mStageCounterData;
    public System.Collections.Generic.List<BladeData> mBladeData;
}

public class StageBank
{
	/// <summary>
	/// AddStage, StartStage and IsStage dereference this without a null check, while GetStageInfo
	/// returns false when it is null.
	/// </summary>
	private static StageBank mInstance = null;
    /// <summary>
    /// Maps each stage name to its StageInfo.
    /// </summary>
    System.Collections.Hashtable  mStages = null;

    /// <summary>
    /// Each new StageBank replaces the shared instance and starts with an empty table.
    /// </summary>
    public StageBank()
    {
        mInstance = this;
        mInstance.Init();
    }

    void Init()
    {
        mStages = new System.Collections.Hashtable();
    }

	public static bool AddStageFile(string aFileName)
	{
        // The .txt extension is appended to the given path.
        StreamReader lStreamReader = File.OpenText(aFileName + ".txt");
        if (lStreamReader == null)
        {
            Debug.LogError("AddStageFile Error, no file: " + aFileName);
            return false;
        }
        string lActStage = lStreamReader.ReadToEnd();


        // Content shorter than 8 characters is rejected before any parsing.
        if ((lActStage == null) || (lActStage.Length < 8))
        {
            Debug.LogError("AddStageFile Error, empty file: " + aFileName);
            return false;   // nincs str    
        }
        // Stages are keyed by the file name without its directory, so levels/A12 becomes A12.
        return AddStage(Path.GetFileName(aFileName), lActStage);
	}
	
	public static bool AddStage(string aName, string aStageString)
    {
        // A name that is already stored counts as success, and the new text is not parsed.
        if (mInstance.mStages.ContainsKey(aName))
        {
            return true; // leteznie mar
        }

        if (!CheckCRC(aStageString))
        {
            Debug.LogError("AddStage Error, CRC: " + aStageString);
            return false;
        }

        // Hozzaadjuk
        string[] lActStageRows = aStageString.Split("\n"[0]);

        int lRTCntL = -1;
        int lRTCntC = 0;
        int[] lRouteTableL = null;
        StageInfo lStageInfo = new StageInfo();
		// Rows come from a split on '\n' alone. The last two rows, the checksum row and the empty
		// string after the final newline, are skipped.
		for (int lCnt = 0; lCnt < lActStageRows.Length - 2; lCnt++)
		{
			string [] lActStageRow = lActStageRows[lCnt].Split(","[0]);
            // Every row needs at least two fields. Any rejected row returns false, and nothing is
            // stored for the stage.
            if (lActStageRow.Length < 2)
            {
                Debug.LogError("AddStage Parse Error: " + lCnt + ".>>>" + lActStageRows[lCnt]);
                return false;
            }


            // RouteTableL
            if (lRTCntL > 0)
            {
                // While lRTCntL is positive, each row belongs to a route table. For example,
                // RouteTable,2 allocates 12 ints; the next two rows fill slots 0 to 5 and 6 to 11,
                // then the table is attached and the counter returns to -1. A count of 0 leaves
                // the table unset.
                if (lActStageRow.Length == 6)
                {
					for (int lI = 0; lI < 6; lI++)
					{
                        lRouteTableL[lRTCntC * 6 + lI] = int.Parse(lActStageRow[lI]);
					}
                }
                else
                {
                    Debug.LogError("AddStage parameter Parse Error: " + lCnt + ".>>>" + lActStageRows[lCnt] + "        WL:" + lActStageRow.Length);
                    return false;
                }
                lRTCntC++;
                lRTCntL--;
                if (lRTCntL <= 0) {
                    lStageInfo.mRouteTableL = lRouteTableL;
                    lRTCntL = -1;
                }
            }
            else
            {
                switch (lActStageRow[0])
                {
                    case "Name":
                        // The writer turns commas into '^' so the text survives the comma split,
                        // and this line restores them.
                        lStageInfo.mDispName = lActStageRow[1].Replace('^', ',');
                        break;
                    case "Hint":
                        lStageInfo.mHint = lActStageRow[1].Replace('^', ',');
                        break;
                    case "Difficulty":
                        lStageInfo.mDifficulty = int.Parse(lActStageRow[1]);
                        break;
                    case "FinalButton":
						// Exact field counts are required: 6 for FinalButton, 4 for StageTimer and
						// StageCounter, and 19 for Blade.
						if (lActStageRow.Length == 6)
						{
                            // Floats are parsed with the invariant culture, matching the writer,
                            // so a '.' decimal separator works on any device locale.
                            lStageInfo.mFinalButtonData.Add(new FinalButtonData(
                                (ushort)int.Parse(lActStageRow[1]),
                                (ExecuteLayer)int.Parse(lActStageRow[2]),
                                (RenderLayer)int.Parse(lActStageRow[3]),
                                new VectF(float.Parse(lActStageRow[4], CultureInfo.InvariantCulture), float.Parse(lActStageRow[5], CultureInfo.InvariantCulture))));
						}
						else
						{
              				Debug.LogError("AddStage parameter Parse Error: " + lCnt + ".>>>" + lActStageRows[lCnt] + "        WL:" + lActStageRow.Length);
                			return false;
						}
                        break;
                    case "RouteTable":
                        // A header row only sets the rule count and allocates the table; the
                        // values come on the following rows.
                        lRTCntL = int.Parse(lActStageRow[1]);
                        lRouteTableL = new int[lRTCntL * 6];
                        lRTCntC = 0;
                        break;
                    case "StageTimer":
                        if (lActStageRow.Length == 4)
                        {
                            lStageInfo.mStageTimerData.Add(new StageTimerData(
                                (ushort)int.Parse(lActStageRow[1]),
                                (ExecuteLayer)int.Parse(lActStageRow[2]),
                                (RenderLayer)int.Parse(lActStageRow[3])));
                        }
                        else
                        {
                            Debug.LogError("AddStage parameter Parse Error: " + lCnt + ".>>>" + lActStageRows[lCnt] + "        WL:" + lActStageRow.Length);
                            return false;
                        }
                        break;
                    case "StageCounter":
                        if (lActStageRow.Length == 4)
                        {
                            lStageInfo.mStageCounterData.Add(new StageCounterData(
                                (ushort)int.Parse(lActStageRow[1]),
                                (ExecuteLayer)int.Parse(lActStageRow[2]),
                                (RenderLayer)int.Parse(lActStageRow[3])));
                        }
                        else
                        {
                            Debug.LogError("AddStage parameter Parse Error: " + lCnt + ".>>>" + lActStageRows[lCnt] + "        WL:" + lActStageRow.Length);
                            return false;
                        }
                        break;
					case "Blade":
						if (lActStageRow.Length == 19)
						{
                            // Field 1 is the id and field 2 the blade type. Fields 3 to 18 fill
                            // the description in order, and the flag fields count as true when
                            // above 0.
                            BladeDesc lBladeDesc = new BladeDesc();
                            lBladeDesc.mScale = float.Parse(lActStageRow[3], CultureInfo.InvariantCulture);
                            lBladeDesc.mPos0 = new VectF(0, 0);
                            lBladeDesc.mPos0.mX = float.Parse(lActStageRow[4], CultureInfo.InvariantCulture);
                            lBladeDesc.mPos0.mY = float.Parse(lActStageRow[5], CultureInfo.InvariantCulture);
                            lBladeDesc.mPos1 = new VectF(0, 0);
                            lBladeDesc.mPos1.mX = float.Parse(lActStageRow[6], CultureInfo.InvariantCulture);
                            lBladeDesc.mPos1.mY = float.Parse(lActStageRow[7], CultureInfo.InvariantCulture);
                            lBladeDesc.mRot0 = float.Parse(lActStageRow[8], CultureInfo.InvariantCulture);
                            lBladeDesc.mRot1 = float.Parse(lActStageRow[9], CultureInfo.InvariantCulture);
                            lBladeDesc.mLayer = (RenderLayer)int.Parse(lActStageRow[10]);
                            lBladeDesc.mLockTime = float.Parse(lActStageRow[11], CultureInfo.InvariantCulture);
                            lBladeDesc.mMoveBackTime = float.Parse(lActStageRow[12], CultureInfo.InvariantCulture);
                            lBladeDesc.mFlip = int.Parse(lActStageRow[13]) > 0 ? true : false;
                            lBladeDesc.mSilent = int.Parse(lActStageRow[14]) > 0 ? true : false;
                            lBladeDesc.mAuto = int.Parse(lActStageRow[15]) > 0 ? true : false;
                            lBladeDesc.mJustRot = float.Parse(lActStageRow[16], CultureInfo.InvariantCulture);
                            lBladeDesc.mUntouchable = int.Parse(lActStageRow[17]) > 0 ? true : false;
                            lBladeDesc.mLocked = float.Parse(lActStageRow[18], CultureInfo.InvariantCulture);

                            lStageInfo.mBladeData.Add(new BladeData(
                                (ushort)int.Parse(lActStageRow[1]),
                                (BladeType)int.Parse(lActStageRow[2]),
                                lBladeDesc));
						}
						else
						{
                            Debug.LogError("AddStage parameter Parse Error: " + lCnt + ".>>>" + lActStageRows[lCnt] + "        WL:" + lActStageRow.Length);
							return false;
						}
						break;
					// Unknown keys are ignored, so extra row types do not fail the load.
					default:
						break;
				}
			}
		}
        // Ids are checked only after all rows are parsed, so the order of rows across types does
        // not matter.
        lStageInfo.CheckIDs();
        mInstance.mStages.Add(aName, lStageInfo);
        return true;
	}
	
	public static bool StartStage(string aName)
	{
		return mInstance.DoStartStage(aName);
	}
	
	/// <summary>
	/// Builds the live stage from a stored record: the route table first, then final buttons,
	/// timers, counters and blades, each in the order they appeared in the text.
	/// </summary>
	bool DoStartStage(string aName)
	{
		Debug.Log(" Bank StartStage >>>  {" + aName + "}");
		if (mStages.ContainsKey(aName))
		{
            StageInfo lStageInfo = mStages[aName] as StageInfo;
            if (lStageInfo.mRouteTableL != null)
            {
                // The flat table holds six ints per rule, so its length divided by 6 is the rule
                // count.
                RouteManager.mRouteManager.loadRuleTableL(lStageInfo.mRouteTableL.Length / 6, lStageInfo.mRouteTableL);
            }

            for (int i = 0; i < lStageInfo.mFinalButtonData.Count; i++)
            {
                new FinalButton(lStageInfo.mFinalButtonData[i].mId, lStageInfo.mFinalButtonData[i].mExecuteLayer, lStageInfo.mFinalButtonData[i].mRenderLayer, lStageInfo.mFinalButtonData[i].mPosition);
            }

            for (int i = 0; i < lStageInfo.mStageTimerData.Count; i++)
            {
                new StageTimer(lStageInfo.mStageTimerData[i].mId, lStageInfo.mStageTimerData[i].mExecuteLayer, lStageInfo.mStageTimerData[i].mRenderLayer);
            }

            for (int i = 0; i < lStageInfo.mStageCounterData.Count; i++)
            {
                new StageCounter(lStageInfo.mStageCounterData[i].mId, lStageInfo.mStageCounterData[i].mExecuteLayer, lStageInfo.mStageCounterData[i].mRenderLayer);
            }

            for (int i = 0; i < lStageInfo.mBladeData.Count; i++)
            {
                BladeGame.mBladeGame.createBlade(lStageInfo.mBladeData[i].mId, lStageInfo.mBladeData[i].mBladeType, new BladeDesc(lStageInfo.mBladeData[i].mBladeDesc));
            }
		}
        else
        {
            // An unknown name only logs a warning and creates nothing.
            Debug.LogWarning("NOT Found!");
		}
        return false;
	}

    public static bool IsStage(string aName)
    {
        if (mInstance.mStages.ContainsKey(aName))
        {
            return true;
        }
        return false;
    }
	
	/// <summary>
	/// Recomputes the checksum the same way StreamCreator builds it while writing. It starts from
	/// the same seed and folds in each row except the last two.
	/// </summary>
	public static bool CheckCRC(string aContent)
	{
        string[] lActStageRows = aContent.Split("\n"[0]);
        int lValue = 0x7CAFEC3C;
        // With fewer than two rows there is no checksum row to compare against.
        if (lActStageRows.Length < 2)
        {
            return false;
        }
		
		for (int lCnt = 0; lCnt < lActStageRows.Length - 2; lCnt++)
		{
            char[] lItemString = lActStageRows[lCnt].ToCharArray();

            // \r\n problem
            if (lItemString[lItemString.Length - 1] < 32)
            {
                // A trailing control character, such as the '\r' of CRLF text, is left out so the
                // sum matches the rows as they were written.
                lValue = CRC.GetCRC(lValue, lItemString, 0, lItemString.Length - 1);
            }
            else
            {
                lValue = CRC.GetCRC(lValue, lItemString, 0, lItemString.Length);
            }
		}
		int lLoadedCRC;
		// Surrounding whitespace, including a '\r', is accepted. A row that is not an integer
		// reads as 0.
		int.TryParse(lActStageRows[lActStageRows.Length - 2], out lLoadedCRC);
		return (lValue == lLoadedCRC);
	}

    /// <summary>
    /// Fills the three ref values and returns true only for a known stage. With no StageBank or an
    /// unknown name, the refs are left unchanged and the method returns false.
    /// </summary>
    public static bool GetStageInfo(string aStage, ref string aDispName, ref string aHint, ref int aDifficulty)
    {
        if (mInstance != null && (mInstance.mStages.ContainsKey(aStage)))
        {
            StageInfo lInfo = mInstance.mStages[aStage] as StageInfo;
            aDispName = lInfo.mDispName;
            aHint = lInfo.mHint;
            aDifficulty = lInfo.mDifficulty;
            return true;
        }
        return false;
    }
}
