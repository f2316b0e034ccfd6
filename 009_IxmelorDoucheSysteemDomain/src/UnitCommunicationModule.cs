/*
 * Wraps the CommunicationManager calls for one unit, addressed by its LAN address, and turns their
 * null or false results into the nested UnitException types. Each of those exceptions writes a
 * trace entry as soon as it is constructed. Reads mostly pass through unchanged. Two reads are
 * converted: sensor flags are mapped between a three-element bool array and eSensors, and unit
 * states get a litre figure from the pulse counter kept per address in dcLastPulses. That
 * dictionary is the only state shared between calls, so the first GetUnitState for an address only
 * records a baseline.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Communication;
using Ixmelor.DoucheSysteem.Domain.Units;

namespace Ixmelor.DoucheSysteem.Domain
{
    /// <summary>
    /// Talks to one unit at a time through the CommunicationManager. A missing or refused reply
    /// becomes one of the nested exceptions, each of which writes a trace entry whose category is
    /// its eLogMessageTypes number.
    /// </summary>
    public class UnitCommunicationModule
    {
        private CommunicationManager communicationManager;
        // Last pulse counter read per LAN address, to turn the counter into litres since then.
        private Dictionary<byte, ushort> dcLastPulses = new Dictionary<byte, ushort>();

        internal UnitCommunicationModule(CommunicationManager communicationManager)
        {
            this.communicationManager = communicationManager;
        }

        internal bool UseSimulator
        {
            get { return communicationManager.UseSimulator; }
        }

        #region Exceptions
        /// <summary>
        /// The unit that failed; the trace entry's category is the log type's number.
        /// </summary>
        public abstract class UnitException : Exception
        {
            public Unit Unit { get; private set; }

            protected UnitException(Unit unit, eLogMessageTypes logMessageType)
            {
                Unit = unit;
                // The trace is written in the constructor, so merely creating one of these
                // exceptions logs it, whether or not it is thrown.
                Trace.WriteLine(unit.ToString(), ((int)logMessageType).ToString());
            }
        }

        public class CannotSetUnitValveException : UnitException { public CannotSetUnitValveException(Unit unit) : base(unit, eLogMessageTypes.CannotSetUnitValveException) { } }
        public class CannotStartUnitException : UnitException { public CannotStartUnitException(Unit unit) : base(unit, eLogMessageTypes.CannotStartUnitException) { } }
        public class CannotStopUnitException : UnitException { public CannotStopUnitException(Unit unit) : base(unit, eLogMessageTypes.CannotStopUnitException) { } }
        public class SetConfigPropertyFailsException : UnitException { public SetConfigPropertyFailsException(Unit unit) : base(unit, eLogMessageTypes.SetConfigPropertyFailsException) { } }
        public class CommunicationWithUnitFailsException : UnitException { public CommunicationWithUnitFailsException(Unit unit) : base(unit, eLogMessageTypes.NoCommunicationWithUnit) { } }
        public class CannotSetTempOffsetException : UnitException { public CannotSetTempOffsetException(Unit unit) : base(unit, eLogMessageTypes.CannotSetTempOffset) { } }
        #endregion

        /// <summary>
        /// No reply throws CommunicationWithUnitFailsException, a refusal
        /// SetConfigPropertyFailsException.
        /// </summary>
        internal void ChangeProperty(Unit unit, UnitCfg.eProperties property, object value)
        {
            // The three-state result separates no reply (null) from a refusal by the unit (false);
            // true returns normally.
            bool? result = communicationManager.SetProperty(unit.LanAddress, property, value);
            if (result == null)
                throw new CommunicationWithUnitFailsException(unit);
            if (result == false)
                throw new SetConfigPropertyFailsException(unit);
        }

        internal object GetProperty(Unit unit, UnitCfg.eProperties property)
        {
            return communicationManager.GetProperty(unit.LanAddress, property);
        }

        internal object GetProperty(byte lanAddress, UnitCfg.eProperties property)
        {
            return communicationManager.GetProperty(lanAddress, property);
        }

        internal FirmwareVersion GetFirmwareVersion(Unit unit)
        {
            return communicationManager.GetFirmwareVersion(unit.LanAddress);
        }

        internal eSensors GetEnabledSensors(Unit unit)
        {
            // The array order is Input1, Input2, IrSensor; SetEnabledSensors writes the same
            // order.
            bool[] sensors = communicationManager.GetProperty(unit.LanAddress, UnitCfg.eProperties.EnableInput) as bool[];
            if (sensors == null)
                throw new CommunicationWithUnitFailsException(unit);
            // For example, {true, false, true} gives Input1 | IrSensor.
            return (sensors[0] ? eSensors.Input1 : 0) | (sensors[1] ? eSensors.Input2 : 0) | (sensors[2] ? eSensors.IrSensor : 0);
        }

        internal void SetEnabledSensors(Unit unit, eSensors enabledSensors)
        {
            ChangeProperty(unit, UnitCfg.eProperties.EnableInput, new bool[] {
                (enabledSensors & eSensors.Input1) != 0, (enabledSensors & eSensors.Input2) != 0, (enabledSensors & eSensors.IrSensor) != 0 });
        }

        internal void SetThreeWayValve(Unit unit, byte durationInSeconds, byte pulseTimeInSeconds, bool runStop)
        {
            // Only a null result throws here, and a missed reply is reported as a communication
            // failure, unlike SetValve and SetSolidValve.
            if (communicationManager.SetThreeWayValve(unit.LanAddress, durationInSeconds, pulseTimeInSeconds, runStop) == null)
                throw new CommunicationWithUnitFailsException(unit);
        }

        internal void SetValve(Unit unit, byte durationInSeconds, byte pulseTimeInSeconds, bool runStop)
        {
            if (communicationManager.SetValve(unit.LanAddress, durationInSeconds, pulseTimeInSeconds, runStop) == null)
                throw new CannotSetUnitValveException(unit);
        }

        internal void SetSolidValve(Unit unit, byte durationInSeconds, byte pulseTimeInSeconds, bool runStop)
        {
            if (communicationManager.SetSolidValve(unit.LanAddress, durationInSeconds, pulseTimeInSeconds, runStop) == null)
                throw new CannotSetUnitValveException(unit);
        }

        internal void StartRunningMode(Unit unit)
        {
            // The != true check makes both no reply (null) and a refusal (false) throw.
            if (communicationManager.StartRunningMode(unit.LanAddress) != true)
                throw new CannotStartUnitException(unit);
        }

        internal void StopRunningMode(Unit unit)
        {
            if (communicationManager.StopRunningMode(unit.LanAddress) != true)
                throw new CannotStopUnitException(unit);
        }

        internal TimeSpan? GetTimeSpanBetweenNowAndLastIrDetection(Unit unit)
        {
            return communicationManager.GetTimeSpanBetweenNowAndLastIrDetection(unit.LanAddress);
        }

        internal void SetTemperatureOffset(Unit unit, decimal temperatureOffset)
        {
            if (communicationManager.SetTemperatureOffset(unit.LanAddress, temperatureOffset) == null)
                throw new CannotSetTempOffsetException(unit);
        }

        internal decimal GetTemperatureOffset(Unit unit)
        {
            decimal? offset = communicationManager.GetTemperatureOffset(unit.LanAddress);
            if (offset == null)
                throw new CommunicationWithUnitFailsException(unit);
            return offset.Value;
        }

        /// <summary>
        /// One more try unless noRetries. The litres since the previous state come from the growth
        /// of the 16-bit pulse counter and the unit's pulses per litre.
        /// </summary>
        internal UnitState GetUnitState(Unit unit, bool noRetries)
        {
            UnitState state = communicationManager.GetUnitState(unit.LanAddress);
            // At most one extra request is made, so a unit that misses two replies in a row yields
            // null.
            if (state == null && !noRetries)
                state = communicationManager.GetUnitState(unit.LanAddress);
            if (state != null && state.ConsumptionInPulses != null)
            {
                ushort pulses = state.ConsumptionInPulses.Value;
                // The lock makes reading the old counter and storing the new one a single step
                // when several threads poll units.
                lock (dcLastPulses)
                {
                    ushort lastPulses;
                    // The first reading for an address has no baseline and leaves
                    // ConsumptionInLitres unset; with zero pulses per litre the baseline is still
                    // updated.
                    if (dcLastPulses.TryGetValue(unit.LanAddress, out lastPulses) && unit.ConsumptionPulsesPerLitre > 0)
                        state.ConsumptionInLitres = (decimal)(ushort)(pulses - lastPulses) / unit.ConsumptionPulsesPerLitre;
                    dcLastPulses[unit.LanAddress] = pulses;
                }
            }
            return state;
        }
    }
}
