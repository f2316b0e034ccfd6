/*
 * Represents one snapshot of a unit: its sensor and contact inputs, valve and relay outputs, run
 * mode, temperature, water consumption and the time the snapshot starts. A snapshot is built from
 * explicit values or from a database row whose State column packs the flags and temperature into
 * bits. GetStateInBytes packs the same layout back into five bytes. Clone copies a snapshot and
 * keeps its start time.
 */
using System;
using System.Collections;

namespace Ixmelor.DoucheSysteem.Common
{
    public class UnitState
    {
        DateTime dtStartTime = DateTime.Now;
        public long Id
        {
            get { return lId; }
        }
        public DateTime StartTime { get {return dtStartTime;} }
        byte lanAddress;
        bool bIrSensorActive;
        bool bContact1Active;
        bool bContact2Active;
        bool bPulseValveOpen;
        bool bThreeWayValveOpen;
        bool bRunMode;
        bool bRelaisActive;
        decimal dTemperature;
        /// <summary>
        /// Both consumption values start at 0. ResetConsumption sets them to null.
        /// </summary>
        decimal? dConsumptionInLitres = 0;
        ushort? sConsumptionInPulses = 0;
        long lId;
        
        public ushort? ConsumptionInPulses
        {
            get { return sConsumptionInPulses; }
        }
        public decimal? ConsumptionInLitres
        {
            get { return dConsumptionInLitres; }
            set { dConsumptionInLitres = value; }
        }
        public byte LanAddress { get { return lanAddress; } }
        public bool IrSensorActive { get { return bIrSensorActive; } }
        public bool Contact1Active { get { return bContact1Active; } }
        public bool Contact2Active { get { return bContact2Active; } }
        public bool ValveOpen { get { return bPulseValveOpen; } }
        public bool ThreeWayValveOpen { get { return bThreeWayValveOpen; } }
        public bool RelaisActive { get { return bRelaisActive; } }
        public bool RunMode { get { return bRunMode; } }
        public decimal Temperature { get { return dTemperature; } }

        public UnitState(byte lanAddress, bool irSensortActive, bool contact1Active, bool contact2Active, bool pulseValveOpen, bool threeWayValveOpen, bool runMode, bool relaisActive, decimal temperature, decimal? consumptionInLitres, ushort? consumptionInPulses, DateTime startTime)
        {
            bIrSensorActive = irSensortActive;
            this.lanAddress = lanAddress;

            bContact1Active = contact1Active;
            bContact2Active = contact2Active;

            bPulseValveOpen = pulseValveOpen;

            bThreeWayValveOpen = threeWayValveOpen;

            bRunMode = runMode;

            dConsumptionInLitres = consumptionInLitres;
            sConsumptionInPulses = consumptionInPulses;

            bRelaisActive = relaisActive;
            dTemperature = temperature;

            dtStartTime = startTime;
        }

        public UnitState(byte lanAddress, bool irSensortActive, bool contact1Active, bool contact2Active, bool pulseValveOpen, bool threeWayValveOpen, bool runMode, bool relaisActive, decimal temperature, decimal? consumptionInLitres, ushort? consumptionInPulses)
            :this(lanAddress,irSensortActive,contact1Active,contact2Active,pulseValveOpen,threeWayValveOpen,runMode,relaisActive,temperature, consumptionInLitres, consumptionInPulses, DateTime.Now)
        {
        }

        public UnitState(System.Data.DataRow row)
        {
            dtStartTime = (DateTime)row["StartTime"];
            // Unboxing requires the column to hold exactly an int, and State below must be a boxed
            // ulong.
            lanAddress = (Byte)((int)row["LanAddress"]);
            ulong state = (ulong)row["State"];
            // BitArray numbers bits from the least significant bit of the first byte. On
            // little-endian machines, bits 0 to 7 are therefore the lowest byte of State.
            BitArray ba = new BitArray(System.BitConverter.GetBytes(state));

            bIrSensorActive = ba[0];
            bContact1Active = ba[1];
            bContact2Active = ba[2];
            bPulseValveOpen = ba[3];
            bThreeWayValveOpen = ba[4];
            bRelaisActive = ba[5];
            // Bit 6 is skipped, and GetStateInBytes always writes it as false.
            bRunMode = ba[7];
            // The value read at bit 8 counts whole degrees and the value read at bit 16 counts
            // tenths, matching bytes 1 and 2 written by GetStateInBytes. Consumption is not read
            // from the row and stays 0.
            dTemperature = (decimal)General.GetByteFromBitArray(ba, 8, 7)*1 + (decimal)General.GetByteFromBitArray(ba, 16, 5)*(decimal)0.1;
        }

        public override string ToString()
        {
            // A null pulse count prints nothing after "Pulses=".
            return "Temperature=" + String.Format("{0:0.0}", Temperature) + "; Ir=" + IrSensorActive.ToString() + "; Cnt1=" + Contact1Active.ToString()
                + "; Cnt2=" + Contact2Active.ToString() + "; Klp=" + ValveOpen + "; 3Klp=" + ThreeWayValveOpen + "; Pulses=" + ConsumptionInPulses;
        }

        public byte[] GetStateInBytes()
        {
            BitArray ba = new BitArray(new bool[8] { IrSensorActive, Contact1Active, Contact2Active, ValveOpen, ThreeWayValveOpen, RelaisActive, false, RunMode });

            byte bTmp = 0;
            // Flag i becomes bit i of the first byte. Example: only IrSensorActive and RunMode set
            // gives 1 + 128 = 129.
            for (byte i = 0; i < 8; i++)
                bTmp |= (byte)(ba[i] ? 1 << i : 0);

            byte bTemperatureRelay = (byte)(Temperature);
            // Byte 1 holds whole degrees and byte 2 truncated tenths. Example: 23.47 gives 23 and
            // 4. Values that do not fit a byte after truncation throw OverflowException, for
            // example 256, or -0.5 through its tenths.
            byte bTemperatureRelay2 = (byte)((Temperature - (decimal)(byte)(Temperature)) * 10);

            // The last two bytes are always zero.
            return new byte[5] { bTmp, bTemperatureRelay, bTemperatureRelay2, 0, 0 };
        }

        public UnitState Clone()
        {
            // This constructor stamps the current time, so the next line restores the original
            // start time.
            UnitState u = new UnitState(this.LanAddress, this.IrSensorActive, this.Contact1Active, this.Contact2Active, this.ValveOpen, this.ThreeWayValveOpen, this.RunMode, this.RelaisActive, this.Temperature, this.ConsumptionInLitres, this.ConsumptionInPulses);
            u.dtStartTime = this.StartTime;
            return u;
        }

        public void ResetConsumption()
        {
            sConsumptionInPulses = null;
            dConsumptionInLitres = null;
        }
    }
}
