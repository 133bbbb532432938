/*
 * Holds the byte buffers for one display frame: a StatusInfo of four bytes and nine
 * StationInfoModule blocks. Each block is a head byte plus three 112-byte arrays named red, amber
 * and green. The constructor creates every block, so no slot of sim is null.
 */
using System;
using System.Linq; // 配列内の文字列を調べるのに使用

namespace FindSystem
{

    internal class ClsLedFrame
    {
        public StatusInfo si;
        public StationInfoModule[] sim;

        public ClsLedFrame()
        {
            si = new StatusInfo();
            sim = new StationInfoModule[9];
            // Count() here is LINQ over the array and equals its length, so the loop fills all
            // nine slots.
            for (int i = 0; i < sim.Count(); i++)
            {
                sim[i] = new StationInfoModule();
            }
        }

        public class StatusInfo
        {
            public byte Thisis;
            public byte Next;
            public byte RedFrame;
            public byte FurtherStop;

            // コンストラクター
            public StatusInfo()
            {
                Thisis = 0x00;
                Next = 0x00;
                RedFrame = 0x00;
                FurtherStop = 0x00;
            }

        } // public class StatusInfo

        public class StationInfoModule
        {
            public byte Head;
            public byte[] UpperRed;
            public byte[] UpperAmber;
            public byte[] LowerGreen;

            public StationInfoModule()
            {
                Head = 0x00;
                // 14 * 8 gives 112 bytes for each color array.
                UpperRed = new byte[14 * 8];
                UpperAmber = new byte[14 * 8];
                LowerGreen = new byte[14 * 8];
            }

        } // public class StationInfoModule


    }

}
