using System.Collections.Generic;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Domain.Simulation
{
    /// <summary>
    /// A simulated boiler control unit. With its three-way valve open it heats toward the
    /// maximum temperature, with it closed it returns toward 60 °C. The units added to it take
    /// their hot water from it, and their flow counts on its water meter.
    /// </summary>
    public class BcuSimulator : UnitSimulator
    {
        private int iMaxTemperature;
        private List<UnitSimulator> lsUnits = new List<UnitSimulator>();

        internal BcuSimulator(UnitCfg unit, iSerialDevice serialDevice, int maxTemperature)
            : base(unit, serialDevice)
        {
            iMaxTemperature = maxTemperature;
            dTemperature = 60;
        }

        public void AddUnit(UnitSimulator unit)
        {
            lock (objLock)
            {
                lsUnits.Add(unit);
            }
            unit.Bcu = this;
        }

        public override void DoOneSimulationAction()
        {
            lock (objLock)
            {
                dTemperature = bThreeWayValveOpen ? Toward(dTemperature, iMaxTemperature, 0.2M) : Toward(dTemperature, 60, 0.05M);
                // 0.2 litre a second for each unit whose valve is open.
                foreach (UnitSimulator unit in lsUnits)
                    if (unit.ValveOpen)
                        sPulses += (ushort)(Unit.ConsumptionPulsesPerLitre / 5);
            }
        }
    }
}
