// Table CRC-32, run on from the CRC given (level file rows, score stamps)
public static class CRC
{
    static readonly uint[] mTable = CreateTable();

    static uint[] CreateTable()
    {
        uint[] lTable = new uint[256];
        for (uint i = 0; i < 256; i++)
        {
            uint lValue = i;
            for (int j = 0; j < 8; j++)
            {
                // Reflected CRC-32 polynomial; each entry is its byte index shifted through eight
                // steps.
                lValue = (lValue & 1) != 0 ? 0xEDB88320 ^ (lValue >> 1) : lValue >> 1;
            }
            lTable[i] = lValue;
        }
        return lTable;
    }

    public static int GetCRC(int aCRC, char[] aData, int aStart, int aLen)
    {
        // No inversion before or after: the caller passes in and keeps the running value, so calls
        // over consecutive slices chain.
        uint lCRC = (uint)aCRC;
        for (int i = aStart; i < aStart + aLen; i++)
        {
            // Only the low eight bits of each char reach the table index, since the XOR is masked
            // with 0xFF.
            lCRC = mTable[(lCRC ^ aData[i]) & 0xFF] ^ (lCRC >> 8);
        }
        return (int)lCRC;
    }

    public static long GetCRCL(long aCRC, byte[] aData, int aStart, int aLen)
    {
        ulong lCRC = (ulong)aCRC;
        for (int i = aStart; i < aStart + aLen; i++)
        {
            lCRC = mTable[(lCRC ^ aData[i]) & 0xFF] ^ (lCRC >> 8);
        }
        return (long)lCRC;
    }
}
