/*
 * Checks how ActivationRequest splits an activation number: the first 25 characters form the
 * product key and everything after them is the computer id, so the 35-character number in the
 * first test gives a 25-character key and a 10-character id.
 */
using System;
using LANRIVEX.ActivationLib;
using Xunit;

namespace Tests.ActivationLib
{
    public class ActivationRequestTests
    {
        [Fact]
        public void ActivationNumberSplitsIntoProductKeyAndComputerId()
        {
            var request = new ActivationRequest("ABCDE-FGHIJ-KLMNO-PQRS-TUCOMPUTER42", ActivationRequest.HardwareTypes.CpuId);
            Assert.Equal("ABCDE-FGHIJ-KLMNO-PQRS-TU", request.ProductKey);
            Assert.Equal("COMPUTER42", request.ComputerId);
        }

        [Fact]
        public void ShortActivationNumberHasNoProductKey()
        {
            // Exactly 25 characters still works and gives an empty computer id; a shorter number
            // is accepted by the constructor and fails only when ProductKey is read.
            var exact = new ActivationRequest(new string('K', 25), ActivationRequest.HardwareTypes.HarddiskId);
            Assert.Equal("", exact.ComputerId);
            var tooShort = new ActivationRequest("SHORT", ActivationRequest.HardwareTypes.HarddiskId);
            Assert.Throws<ArgumentOutOfRangeException>(() => tooShort.ProductKey);
        }
    }
}
