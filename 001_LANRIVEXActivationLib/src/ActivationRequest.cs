/*
 * Holds a serializable activation request: one combined activation number, read as a 25-character
 * product key followed by a computer identifier, plus the hardware source chosen for it.
 */
using System;

namespace LANRIVEX.ActivationLib
{
    [Serializable]
    public class ActivationRequest
    {
        public enum HardwareTypes
        {
            HarddiskId = 1,
            CpuId = 2
        }

        private string activationNumber;
        private HardwareTypes hardwareType = HardwareTypes.HarddiskId;

        public ActivationRequest(string activationNumber, HardwareTypes hardwareType)
        {
            this.activationNumber = activationNumber;
            this.hardwareType = hardwareType;
        }

        public HardwareTypes HardwareType
        {
            get { return hardwareType; }
        }

        public string ActivationNumber
        {
            get { return activationNumber; }
        }

        public string ComputerId
        {
            // Takes everything after index 25, so a number of exactly 25 characters gives an empty
            // identifier and a shorter one throws.
            get { return activationNumber.Substring(25); }
        }

        public string ProductKey
        {
            get { return activationNumber.Substring(0, 25); }
        }
    }
}
